/*
 * Plain string holders for values carried by incoming links: payment, ticket sharing, refunds and
 * registration. Every property starts as an empty string. Only LinePayLinkData parses its input:
 * setting Amount can also set TransactionId.
 */
namespace TorlaZa.ViewModels
{
    public class LinePayLinkData : BaseBindableClass
    {
        public string Type { get; set; } = "";
        public string OrderId { get; set; } = "";

        private string _Amount { get; set; } = "";
        public string Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                // A combined value is split at '?'. The text before the first '?' is kept as the
                // amount, and the text after it goes through the TransactionId setter. For
                // example, "100?transactionId=A1" gives Amount "100" and TransactionId "A1". Any
                // text after a second '?' is dropped.
                if (value.Contains("?"))
                {
                    _Amount = value.Split('?')[0];
                    TransactionId = value.Split('?')[1];
                }
                else
                {
                    _Amount = value;
                }
            }
        }

        private string _TransactionId { get; set; } = "";
        public string TransactionId
        {
            get
            {
                return _TransactionId;
            }
            set
            {
                // Replace removes every occurrence of the key, not just a leading one. A bare id
                // with no key is stored unchanged.
                if (value.Contains("transactionId="))
                {
                    _TransactionId = value.Replace("transactionId=", "");
                }
                else
                {
                    _TransactionId = value;
                }
            }
        }
    }

    public class JKosLinkData : BaseBindableClass
    {
        public string Type { get; set; } = "";
        public string SaleRecNo { get; set; } = "";
    }

    public class ShareTicketData : BaseBindableClass
    {
        public string TicketNo { get; set; } = "";
    }

    public class UmajiRefundData : BaseBindableClass
    {
        public string compId { get; set; } = "";
        public string tktNo { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string UmajiID { get; set; } = "";
    }

    public class CovidRegData : BaseBindableClass
    {
        public string Id { get; set; } = "";
    }
}
