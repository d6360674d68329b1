/*
 * Request sending compId, schNo and a list of seat numbers. seatNo here is a list that starts
 * empty, not a single string.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0507 : ITB_O_0000
    {
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        public string compId { get; set; } = "";
        public List<string> seatNo { get; set; } = new List<string>();
        public string schNo { get; set; } = "";
    }
}
