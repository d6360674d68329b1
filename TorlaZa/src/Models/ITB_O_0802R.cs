/*
 * Response carrying id and image pairs; the list field starts empty, not null.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0802R : ITB_O_0000R
    {
        public List<ITB_O_0802R_Data> list = new List<ITB_O_0802R_Data>();
    }

    public class ITB_O_0802R_Data
    {
        public string id { get; set; } = "";

        public string image { get; set; } = "";
    }
}
