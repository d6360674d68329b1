/*
 * Request pairing a saleRecNo with payType, cardToken and bankNo, the same payment field names
 * that ITB_O_0808 uses.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0809 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";

        public string saleRecNo { get; set; } = "";

        public string payType { get; set; } = "";

        public string cardToken { get; set; } = "";

        public string bankNo { get; set; } = "";
    }
}
