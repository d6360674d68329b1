/*
 * Defines a seat change request for a signed-in member: it carries the schedule keys, the current
 * seats paired with their ticket kinds, and the newly chosen seat numbers. The response adds no
 * fields of its own.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;
using ZXing.Net.Mobile.Forms;

namespace TorlaZa.Models
{
    public class ITB_O_0306 : ITB_O_0000
    {
        /// <summary>
        /// An auto-property override has its own backing field, so reads through an ITB_O_0000
        /// reference also get this value, not the base's.
        /// </summary>
        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string schTime { get; set; } = "";
        public string carType { get; set; } = "";
        /// <summary>
        /// Each entry pairs a seatNo with its tktKindId. newSeatNo holds bare seat numbers with no
        /// kind.
        /// </summary>
        public List<ITB_O_0306_defaultSeat> defaultSeat { get; set; } = new List<ITB_O_0306_defaultSeat>();
        public List<string> newSeatNo { get; set; } = new List<string>();
        public string schNo { get; set; } = "";
    }

    public class ITB_O_0306_defaultSeat
    {
        public string seatNo { get; set; } = "";
        public string tktKindId { get; set; } = "";
    }

    public class ITB_O_0306R : ITB_O_0000R
    {
    }
}
