/*
 * Holds the details of one ticket inside ITB_O_0502R_Data.tktDtlList. Every field is a string that
 * starts empty, except refProcessFee, which starts as "0".
 */
using Prism.Mvvm;

namespace TorlaZa.Models
{
    public class ITB_O_0502R_tktDtl : BindableBase
    {
        public string tktNo { get; set; } = "";
        public string seatNo { get; set; } = "";
        public string TktKindName { get; set; } = "";
        /// <summary>
        /// ITB_O_0502R_Data.Subtotal sums this value through GetInt and groups the tickets on
        /// TktKindName.
        /// </summary>
        public string TktPrice { get; set; } = "";
        public string ProcessFee { get; set; } = "";
        public string refProcessFee { get; set; } = "0";
        public string subsidy { get; set; } = "";
        public string tktStatus { get; set; }  = "";
        public string qrCode { get; set; } = "";
        public string certificatePayTime { get; set; } = "";
        public string certificateRefundTime { get; set; } = "";

    }
}
