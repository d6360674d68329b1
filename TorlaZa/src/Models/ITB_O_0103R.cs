/*
 * Adds a memberToken to the overridden result and message, each defaulting to an empty string.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0103R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //token
        public string memberToken { get; set; } = "";
    }
}
