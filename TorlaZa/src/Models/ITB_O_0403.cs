/*
 * Defines a request carrying type, orderId, amount and transactionId. The response returns
 * saleRecNo, bnsPoint and typeId, the same three fields found in ITB_O_0307R.
 */
using Prism.Mvvm;

namespace TorlaZa.Models
{
    public class ITB_O_0403 : RequestBase
    {
        public string type { get; set; } = "";
        public string orderId { get; set; } = "";
        public string amount { get; set; } = "";
        public string transactionId { get; set; } = "";
    }

    public class ITB_O_0403R : ITB_O_0000R
    {
        public string saleRecNo { get; set; } = "";
        public string bnsPoint { get; set; } = "";
        public string typeId { get; set; } = "";
    }
}
