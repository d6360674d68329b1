/*
 * Response carrying a boolean flag, false by default, and popupMsg.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0512R : ITB_O_0000R
    {
		public bool flag { get; set; }
		public string popupMsg { get; set; } = "";
    }
}
