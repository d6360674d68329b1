/*
 * Request bundling recipient contact and address, invoice choices, payment fields and per-company
 * extras into one body, all as strings.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0808 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";

        public string recipient { get; set; } = "";

        public string recipientCity { get; set; } = "";

        public string recipientArea { get; set; } = "";

        public string recipientAddress { get; set; } = "";

        public string recipientTel { get; set; } = "";

        public string recipientMail { get; set; } = "";

        /// <summary>
        /// The donation, vehicle, address and tax-id invoice fields sit side by side; nothing in
        /// this model ties them to invoiceType or checks which are filled.
        /// </summary>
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

        public string payType { get; set; } = "";

        public string cardToken { get; set; } = "";

        public string bankNo { get; set; } = "";

        /// <summary>
        /// Holds one ITB_O_0808_Data per company, keyed by companyId, each with a memo and a
        /// shipping time; the list starts empty.
        /// </summary>
        public List<ITB_O_0808_Data> extraInfo { get; set; } = new List<ITB_O_0808_Data>();
    }

    public class ITB_O_0808_Data
    {
        public string companyId { get; set; } = "";

        public string memo { get; set; } = "";

        public string shippingTime { get; set; } = "";
    }
}
