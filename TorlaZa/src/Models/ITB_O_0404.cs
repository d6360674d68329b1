/*
 * Defines a request with no fields. Its response lists id and name pairs.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0404 : RequestBase
    {
    }

    public class ITB_O_0404R : ITB_O_0000R
    {
        public List<ITB_O_0404R_Data> list { get; set; } = new List<ITB_O_0404R_Data>();
    }

    public class ITB_O_0404R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string name { get; set; } = "";
    }
}
