/*
 * Defines a seat map request for one schedule, keyed the same way as the price lookup. The
 * response lists seats by column, row, seat number and status, all as strings.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0305 : RequestBase
    {
        public string compId { get; set; } = "";
        public string schNo { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string schTime { get; set; } = "";
        public string carType { get; set; } = "";
}

    public class ITB_O_0305R : ITB_O_0000R
    {
        public List<ITB_O_0305R_Data> list { get; set; } = new List<ITB_O_0305R_Data>();
    }

    /// <summary>
    /// Each setter passes its backing field to SetProperty from BaseBindableClass rather than
    /// assigning it directly. The four fields start as "".
    /// </summary>
    public class ITB_O_0305R_Data : BaseBindableClass
    {
        private string _col = "";
        public string col {
            get { return _col; }
            set { this.SetProperty(ref _col, value); }
        }
        private string _row = "";
        public string row {
            get { return _row; }
            set { this.SetProperty(ref _row, value); }
        }
        private string _seatNo = "";
        public string seatNo {
            get { return _seatNo; }
            set { this.SetProperty(ref _seatNo, value); }
        }
        private string _status = "";
        public string status {
            get { return _status; }
            set { this.SetProperty(ref _status, value); }
        }
    }
}
