/*
 * Defines a request with no fields of its own. Its response lists entries with id, name, image,
 * kind, link, note and category_id.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0315 : RequestBase
    {
    }

    public class ITB_O_0315R : ITB_O_0000R
    {
        public List<ITB_O_0315R_Data> list { get; set; } = new List<ITB_O_0315R_Data>();
    }

    public class ITB_O_0315R_Data : BaseBindableClass
    {
        public string id { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string image { get; set; } = string.Empty;
        public string kind { get; set; } = string.Empty;
        public string link { get; set; } = string.Empty;
        public string note { get; set; } = string.Empty;
        /// <summary>
        /// The only snake_case name here, and it starts as "" rather than string.Empty. The two are
        /// equal.
        /// </summary>
        public string category_id { get; set; } = "";
    }
}
