/*
 * Paged response. isEnd starts as true and list holds one ITB_O_0601R_Data per entry, and each
 * entry has its own tktDtlList of ITB_O_0601R_DataTicket. Entry-level fields are
 * SetProperty-backed and start as empty strings. tktDtlList and every ticket field are plain
 * auto-properties, so replacing them raises no change notice.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0601R : ITB_O_0000R
    {
        /// <summary>
        /// When the data leaves isEnd out, it stays true.
        /// </summary>
        public bool isEnd { get; set; } = true;
        public List<ITB_O_0601R_Data> list { get; set; } = new List<ITB_O_0601R_Data>();
    }
    /// <summary>
    /// Each setter passes its backing field by ref to SetProperty, so a reassigned entry value goes
    /// through the base class rather than being stored directly.
    /// </summary>
    public class ITB_O_0601R_Data : BaseBindableClass
    {
        private string _compId = "";
        public string compId
        {
            get { return _compId; }
            set { SetProperty(ref _compId, value); }
        }

        private string _compName = "";
        public string compName
        {
            get { return _compName; }
            set { SetProperty(ref _compName, value); }
        }

        private string _compLogo = "";
        public string compLogo
        {
            get { return _compLogo; }
            set { SetProperty(ref _compLogo, value); }
        }

        private string _saleRecNo = "";
        public string saleRecNo
        {
            get { return _saleRecNo; }
            set { SetProperty(ref _saleRecNo, value); }
        }

        private string _schTime = "";
        public string schTime
        {
            get { return _schTime; }
            set { SetProperty(ref _schTime, value); }
        }

        private string _begStnName = "";
        public string begStnName
        {
            get { return _begStnName; }
            set { SetProperty(ref _begStnName, value); }
        }

        private string _endStnName = "";
        public string endStnName
        {
            get { return _endStnName; }
            set { SetProperty(ref _endStnName, value); }
        }

        private string _seatNo = "";
        public string seatNo
        {
            get { return _seatNo; }
            set { SetProperty(ref _seatNo, value); }
        }

        private string _tktKindName = "";
        public string tktKindName
        {
            get { return _tktKindName; }
            set { SetProperty(ref _tktKindName, value); }
        }

        private string _tktPrice = "";
        public string tktPrice
        {
            get { return _tktPrice; }
            set { SetProperty(ref _tktPrice, value); }
        }
        /// <summary>
        /// This is a plain List, so adding or removing tickets after display is not announced to
        /// bindings. It starts empty.
        /// </summary>
        public List<ITB_O_0601R_DataTicket> tktDtlList { get; set; } = new List<ITB_O_0601R_DataTicket>();
    }
    public class ITB_O_0601R_DataTicket : BaseBindableClass
    {
        /// <summary>
        /// Here the ticket status is a bool named refTktStatus, while ITB_O_0502R_tktDtl keeps
        /// tktStatus as a string.
        /// </summary>
        public bool refTktStatus { get; set; } = false;
        public string tktNo { get; set; } = "";
        public string seatNo { get; set; } = "";
        public string tktKindName { get; set; } = "";
        public string tktPrice { get; set; } = "";
        public string ProcessFee { get; set; } = "";
    }
}
