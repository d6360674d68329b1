/*
 * Payment methods whose numeric values 1, 3 and 4 match their Code strings.
 */
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models {
    public enum PaymentType {
        [Code("1")]
        [Description("信用卡付款")]
        CreditCard = 1,
        [Code("3")]
        [Description("街口支付")]
        JKos = 3,
        [Code("4")]
        [Description("LINE Pay 付款")]
        LinePay = 4
    }
}
