/*
 * Defines a request for a member's sale records. Each record gives company, schedule, stations,
 * amenity flags, payment state and its ticket lines. Each ticket carries a QR code, number, seat,
 * kind, price, fees, status and change or self-boarding flags.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// Declares no members and does not override memberToken, so it uses ITB_O_0000's version as
    /// is.
    /// </summary>
    public class ITB_O_0501 : ITB_O_0000
    {
    }

    public class ITB_O_0501R : ITB_O_0000R
    {
        public List<ITB_O_0501R_Data> list { get; set; } = new List<ITB_O_0501R_Data>();
    }

    public class ITB_O_0501R_Data : BindableBase
    {
        public string compId { get; set; } = "";
        public string compName { get; set; } = "";
        public string compLogo { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string schNo { get; set; } = "";
        public string schTime { get; set; } = "";
        public string begStnName { get; set; } = "";
        public string endStnName { get; set; } = "";
        public string begAreaName { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endAreaName { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string begStnNote { get; set; } = "";
        public string seatNo { get; set; } = "";
        public string tktKindName { get; set; } = "";
        public string tktPrice { get; set; } = "";
        public bool wifi { get; set; }
        public bool usb { get; set; }
        public bool wc { get; set; }
        /// <summary>
        /// isDay starts true and isPay starts false, and both keep those values until assigned.
        /// </summary>
        public bool isDay { get; set; } = true;
        public string saleRecStatus { get; set; } = "";
        public bool isPay { get; set; } = false;
        public List<ITB_O_0501R_tktDtl> tktDtlList { get; set; } = new List<ITB_O_0501R_tktDtl>();
        public string typeId { get; set; } = "";
    }

    /// <summary>
    /// The properties are plain, so none of them raises PropertyChanged despite the BindableBase
    /// base.
    /// </summary>
    public class ITB_O_0501R_tktDtl : BindableBase
    {
        public string qrCode { get; set; } = "";
        public string tktNo { get; set; } = "";
        public string seatNo { get; set; } = "";
        /// <summary>
        /// These three names are PascalCase, unlike the matching tktKindName, tktPrice and
        /// processFee in ITB_O_0309R_Data, so copying between the two must map them by hand.
        /// </summary>
        public string TktKindName { get; set; } = "";
        public string TktPrice { get; set; } = "";
        public string ProcessFee { get; set; } = "";
        public string subsidy { get; set; } = "";
        public string refProcessFee { get; set; } = "";
        public string tktStatus { get; set; } = "";
        public bool isChange { get; set; }
        public string selfBoarding { get; set; } = "";
        public bool isSelfBoarding { get; set; }
    }
}
