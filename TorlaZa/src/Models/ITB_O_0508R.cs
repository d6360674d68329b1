/*
 * Response with a refundResult flag, false by default, and its message.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0508R : ITB_O_0000R
    {
		public bool refundResult { get; set; }
		public string refundResultMsg { get; set; } = "";
    }
}
