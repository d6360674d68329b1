using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 轉運站樓層介紹
    /// </summary>
    public class ITB_O_0205 : RequestBase
    {
    }

    public class ITB_O_0205R : ITB_O_0000R
    {
        public List<ITB_O_0205R_Data> list { get; set; } = new List<ITB_O_0205R_Data>();
    }

    /// <summary>
    /// One floor. id is the key sent with ITB_O_0206.
    /// </summary>
    public class ITB_O_0205R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string title { get; set; } = "";
        public string icon { get; set; } = "";
        public string description { get; set; } = "";
    }
}
