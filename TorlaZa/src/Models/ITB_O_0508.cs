/*
 * Request naming one ticket, the amounts tktPrice, subsidy and refProcessFee, and ten invoice
 * fields from invoiceType to invoiceBuyerName. Every field is a string that starts empty. The
 * trailing comment lists which code shape goes with each invoice kind, for example an 8-character
 * code or a 16-character code.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0508 : ITB_O_0000
    {
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string tktNo { get; set; } = "";
        /// <summary>
        /// These mirror TktPrice, subsidy and refProcessFee in ITB_O_0502R_tktDtl. That class
        /// starts refProcessFee at "0", while this one starts it empty.
        /// </summary>
        public string tktPrice { get; set; } = "";
        public string subsidy { get; set; } = "";
        public string refProcessFee { get; set; } = "";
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

		//發票格式：
		//捐贈發票：2開頭(愛心碼)
		//個人載具：		
		//手機條碼：3開頭+7碼（如：/56LS32）共8碼
		//自然人憑證條碼：16碼（如：TP8825038156829927）
		//統一編號：無
		//紙本發票：無
		//公司發票：統一編號8碼
	}
}
