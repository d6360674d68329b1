/*
 * Reply with the member's usable points as an int, 0 until set.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0122R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //可用點數
        public int bnsPoint { get; set; }
    }
}
