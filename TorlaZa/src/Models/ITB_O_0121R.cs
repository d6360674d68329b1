/*
 * Reply listing answer options as plain strings; the list starts empty, never null.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0121R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //選項列表
        public List<string> list { get; set; } = new List<string>();
    }
}
