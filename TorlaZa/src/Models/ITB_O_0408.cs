/*
 * Defines a request with no fields. Its response lists companies by id, name, logo and link.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0408 : RequestBase
    {
    }

    public class ITB_O_0408R : ITB_O_0000R
    {
        public List<ITB_O_0408R_Data> list { get; set; } = new List<ITB_O_0408R_Data>();
    }

    public class ITB_O_0408R_Data : BaseBindableClass
    {
        public string compId { get; set; } = "";
        public string compName { get; set; } = "";
        public string compLogo { get; set; } = "";
        public string link { get; set; } = "";
    }
}
