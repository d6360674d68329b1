/*
 * Reply with only result and message, both empty by default.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0130R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
    }
}
