/*
 * Defines an order request. It carries the schedule keys, one line per ticket with seat, kind,
 * price, fee and subsidy, the invoice choice, the payment method, and fields for an exchanged
 * sale. The response returns the payment outcome, any payment or OTP address, the sale record
 * number and points. InvoiceDataObj repeats the ten invoice fields under the same names, so its
 * values can be copied one to one onto the request.
 */
using System.Collections.Generic;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0307 : ITB_O_0000
    {
        /// <summary>
        /// No initializer, so redeem starts null, unlike the other strings here.
        /// </summary>
        public string redeem { get; set; }
        /// <summary>
        /// Derived and read-only. It is "N" when redeem is empty or exactly "0", and "Y" otherwise,
        /// so "0" gives "N" and "150" gives "Y". What an unset redeem yields depends on IsEmpty.
        /// </summary>
        public string isTktPriceCut { get { return (redeem.IsEmpty() || redeem == "0") ? "N" : "Y"; } }

        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string schTime { get; set; } = "";
        public string schNo { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        /// <summary>
        /// One entry per ticket. Prices and fees travel as strings.
        /// </summary>
        public List<ITB_O_0307_RequestTktList> tktList { get; set; } = new List<ITB_O_0307_RequestTktList>();

        public string invoiceType { get; set; } = "";
        public string invoiceDonationType { get; set; } = "";
        public string invoiceDonationCode { get; set; } = "";
        public string invoiceVehicleType { get; set; } = "";
        public string invoiceVehicleCode { get; set; } = "";
        public string invoiceCity { get; set; } = "";
        public string invoiceArea { get; set; } = "";
        public string invoiceAddress { get; set; } = "";
        public string invoiceTaxId { get; set; } = "";
        public string invoiceBuyerName { get; set; } = "";

        /// <summary>
        /// payType, cardToken and bankNo use the same names as the payment request in ITB_O_0308.
        /// </summary>
        public string payType { get; set; } = "";
        public string cardToken { get; set; } = "";
        public string bankNo { get; set; } = "";

        public string chgSaleRecNo { get; set; } = "";
        public string chgTktNo { get; set; } = "";
        public string umajiUUID { get; set; } = "";
    }

    public class ITB_O_0307_RequestTktList
    {
        public string tktKindId { get; set; } = "";
        public string subsidy { get; set; } = "";
        public string seatNo { get; set; } = "";
        public string tktPrice { get; set; } = "";
        public string processFee { get; set; } = "";
    }

    /// <summary>
    /// Has the same fields as ITB_O_0308R, plus bnsPoint.
    /// </summary>
    public class ITB_O_0307R : ITB_O_0000R
    {
        public string payType { get; set; } = "";
        public string payResult { get; set; } = "";
        public string payResultMsg { get; set; } = "";
        public string paymentUrl { get; set; } = "";
        public string otpUrl { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string bnsPoint { get; set; } = "";
        public string typeId { get; set; } = "";
    }

    public class InvoiceDataObj
    {
        public string invoiceType { get; set; } = "";
        public string invoiceDonationType { get; set; } = "";
        public string invoiceDonationCode { get; set; } = "";
        public string invoiceVehicleType { get; set; } = "";
        public string invoiceVehicleCode { get; set; } = "";
        public string invoiceCity { get; set; } = "";
        public string invoiceArea { get; set; } = "";
        public string invoiceAddress { get; set; } = "";
        public string invoiceTaxId { get; set; } = "";
        public string invoiceBuyerName { get; set; } = "";
    }
}
