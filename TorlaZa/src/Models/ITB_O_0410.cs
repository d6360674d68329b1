/*
 * Defines a request with no fields. Its response lists items with id, category, image, type, link,
 * deepLink and activityId, all defaulting to "".
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0410 : RequestBase
    {
    }

    public class ITB_O_0410R : ITB_O_0000R
    {
        public List<ITB_O_0410R_Data> list { get; set; } = new List<ITB_O_0410R_Data>();
    }

    public class ITB_O_0410R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string category { get; set; } = "";
        public string image { get; set; } = "";
        public string type { get; set; } = "";
        public string link { get; set; } = "";
        public string deepLink { get; set; } = "";
        public string activityId { get; set; } = "";
    }
}
