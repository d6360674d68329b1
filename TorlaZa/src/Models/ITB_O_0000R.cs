/*
 * ApiSuccess is true only when result is exactly "0"; any other value, including empty, counts as
 * failure.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0000R : ResponseBase
    {
        public bool ApiSuccess => result == "0";

        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
    }
}
