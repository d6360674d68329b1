/*
 * Defines a request by company and typeId that returns two lists of strings. typeId defaults to
 * "001", the same default used in ITB_O_0402.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0313 : RequestBase
    {
        public string compId { get; set; } = "";
        public string typeId { get; set; } = "001";
    }

    public class ITB_O_0313R : ITB_O_0000R
    {
        public List<string> begList { get; set; } = new List<string>();
        public List<string> endList { get; set; } = new List<string>();
    }
}
