/*
 * Response listing tktNo and qrCode pairs, one ITB_O_0511R_Data per entry. The list starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0511R : ITB_O_0000R
    {
        public List<ITB_O_0511R_Data> list { get; set; } = new List<ITB_O_0511R_Data>();
    }

    public class ITB_O_0511R_Data
    {
        public string tktNo { get; set; } = "";
        public string qrCode { get; set; } = "";
    }
}
