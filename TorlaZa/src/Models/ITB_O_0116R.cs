/*
 * Reply with only result and message, empty unless set.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0116R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
    }
}
