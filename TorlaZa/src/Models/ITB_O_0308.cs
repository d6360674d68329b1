/*
 * Defines a payment request for an existing sale record, with payType, cardToken and bankNo. The
 * response has the same shape as the order response, minus bonus points.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0308 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string payType { get; set; } = "";
        public string cardToken { get; set; } = "";
        public string bankNo { get; set; } = "";
    }

    public class ITB_O_0308R : ITB_O_0000R
    {
        public string payType { get; set; } = "";
        public string payResult { get; set; } = "";
        public string payResultMsg { get; set; } = "";
        public string otpUrl { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string paymentUrl { get; set; } = "";
        public string typeId { get; set; } = "";
    }
}
