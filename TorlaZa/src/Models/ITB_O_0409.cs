/*
 * Defines a request filtered by type. Its response lists items with image, type, link and deepLink
 * strings.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0409 : RequestBase
    {
        public string type { get; set; } = "";
    }

    public class ITB_O_0409R : ITB_O_0000R
    {
        public List<ITB_O_0409R_Data> list { get; set; } = new List<ITB_O_0409R_Data>();
    }

    public class ITB_O_0409R_Data : BaseBindableClass
    {
        public string image { get; set; } = "";
        public string type { get; set; } = "";
        public string link { get; set; } = "";
        public string deepLink { get; set; } = "";
    }
}
