/*
 * Request and answer for transfer information. The request adds no members to RequestBase. The
 * answer holds a list of entries, each with a name, a logo and a link.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 轉乘資訊
    /// </summary>
    public class ITB_O_0207 : RequestBase
    {
    }

    public class ITB_O_0207R : ITB_O_0000R
    {
        /// <summary>
        /// The list starts empty rather than null.
        /// </summary>
        public List<ITB_O_0207R_Data> list { get; set; } = new List<ITB_O_0207R_Data>();
    }

    public class ITB_O_0207R_Data : BaseBindableClass
    {
        public string name { get; set; } = "";
        public string logo { get; set; } = "";
        public string link { get; set; } = "";
    }
}
