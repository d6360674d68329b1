/*
 * Adds a member token to the overridden result and message; all three default to empty.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0101R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //token
        public string memberToken { get; set; } = "";
    }
}
