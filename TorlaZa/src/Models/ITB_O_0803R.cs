/*
 * Paged response: a data list that starts empty and an isEnd flag that defaults to true.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0803R : ITB_O_0000R
    {
        public bool isEnd { get; set; } = true;

        public List<ITB_O_0803R_Data> list = new List<ITB_O_0803R_Data>();
    }
}
