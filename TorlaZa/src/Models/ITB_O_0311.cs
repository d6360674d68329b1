/*
 * Defines a check for one schedule, keyed by company, schedule number, stations and time. The
 * response returns a flag and a popup message.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0311 : RequestBase
    {
        public string compId { get; set; } = "";
        public string schNo { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string schTime { get; set; } = "";
    }

    public class ITB_O_0311R : ITB_O_0000R
    {
        public bool flag { get; set; }
        public string popupMsg { get; set; } = "";
    }
}
