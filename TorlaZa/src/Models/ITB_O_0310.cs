/*
 * Defines a default seat request: it sends the schedule keys and a count per ticket kind, and it
 * receives seat numbers paired with ticket kinds.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0310 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string schNo { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string schTime { get; set; } = "";
        public string carType { get; set; } = "";
        public List<ITB_O_0310_Tick> tktKindNum { get; set; } = new List<ITB_O_0310_Tick>();
    }

    public class ITB_O_0310_Tick
    {
        public string tktKindId { get; set; } = "";
        /// <summary>
        /// The count is sent as a string.
        /// </summary>
        public string num { get; set; } = "";
    }

    public class ITB_O_0310R : ITB_O_0000R
    {
        public List<ITB_O_0310R_Default> list { get; set; } = new List<ITB_O_0310R_Default>();
    }

    /// <summary>
    /// Has the same two string properties as ITB_O_0306_defaultSeat, so entries can be copied over
    /// field by field.
    /// </summary>
    public class ITB_O_0310R_Default
    {
        public string seatNo { get; set; } = "";
        public string tktKindId { get; set; } = "";
    }
}
