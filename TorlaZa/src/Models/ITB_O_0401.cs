/*
 * Defines a request with no fields. The response carries compId, schNo and a list of dictionaries,
 * each mapping a string key to a list of strings.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0401 : RequestBase
    {
    }

    public class ITB_O_0401R : ITB_O_0000R
    {
        public string compId { get; set; } = "";
        public string schNo { get; set; } = "";
        public List<Dictionary<string, List<string>>> list { get; set; } = new List<Dictionary<string, List<string>>>();
    }
}
