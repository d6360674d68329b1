/*
 * Response listing seats. Each ITB_O_0507R_Data entry holds col, row, seatNo and status as strings
 * that start empty. Every entry setter goes through the base class's SetProperty, so a later
 * change, such as a new status on a seat already on screen, takes the same notifying path as the
 * other bindable models.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0507R : ITB_O_0000R
    {
        public List<ITB_O_0507R_Data> list { get; set; } = new List<ITB_O_0507R_Data>();
    }

    public class ITB_O_0507R_Data : BaseBindableClass
    {
        private string _col="";

        public string col
        {
            get { return _col; }
            set { SetProperty(ref _col, value); }
        }

        private string _row = "";

        public string row
        {
            get { return _row; }
            set { SetProperty(ref _row, value); }
        }

        private string _seatNo = "";

        public string seatNo
        {
            get { return _seatNo; }
            set { SetProperty(ref _seatNo, value); }
        }

        private string _status = "";

        public string status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }
    }
}
