/*
 * Flat response holding one ticket's fields, from compId through subsidy, plus the wifi, usb and
 * wc flags. Unlike ITB_O_0502R_Data it has no ticket list and no derived display getters. Its
 * kind, price and fee names start in lower case. shareTktCode is the only string without an
 * initializer, so it stays null unless the data sets it.
 */
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0506R : ITB_O_0000R
    {
        public string shareTktCode { get; set; }
        public bool wifi { get; set; }
        public bool usb { get; set; }
        public bool wc { get; set; }
        public string type { get; set; } = "";
        public string compId { get; set; }    = "";
        public string compName { get; set; }    = "";
        public string compLogo { get; set; }    = "";
        public string saleRecNo { get; set; }    = "";
        public string tktNo { get; set; }    = "";
        public string schTime { get; set; }    = "";
        public string begStnName { get; set; }    = "";
        public string endStnName { get; set; }    = "";
        public string begStnNote { get; set; }    = "";
        public string seatNo { get; set; }    = "";
        public string tktKindName { get; set; }    = "";
        public string tktPrice { get; set; }    = "";
        public string processFee { get; set; }    = "";
        public string subsidy { get; set; }    = "";
    }
}
