/*
 * Response with flag, popupMsg, and isInvoice, which starts as true.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0510R : ITB_O_0000R
    {
		public bool flag { get; set; }
		public string popupMsg { get; set; } = "";
		public bool isInvoice { get; set; } = true;
    }
}
