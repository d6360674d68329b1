using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 客運業者列表
    /// </summary>
    public class ITB_O_0203 : RequestBase
    {
    }

    public class ITB_O_0203R : ITB_O_0000R
    {
        public List<ITB_O_0203R_Data> list { get; set; } = new List<ITB_O_0203R_Data>();
    }

    /// <summary>
    /// BaseBindableClass because BusCompany_FilterCellData derives from it and calls SetProperty.
    /// id is the compId used by the ticketing requests.
    /// </summary>
    public class ITB_O_0203R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string name { get; set; } = "";
        public string logo { get; set; } = "";
        /// <summary>
        /// The service types (ITB_O_0315R_Data.id) the operator runs, e.g. "001,002".
        /// </summary>
        public string type_id { get; set; } = "";
    }
}
