/*
 * Defines a schedule search: the request gives company, stations and a time window as searchTimeS
 * and searchTimeE strings. Each result carries schedule number, line, date, time, driver and bus.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0316 : RequestBase
    {
        public string compId { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string searchTimeS { get; set; } = "";
        public string searchTimeE { get; set; } = "";
    }

    public class ITB_O_0316R : ITB_O_0000R
    {
        public List<ITB_O_0316R_Data> list { get; set; } = new List<ITB_O_0316R_Data>();
    }

    /// <summary>
    /// Every property goes through Prism's SetProperty, which stores the value and raises
    /// PropertyChanged only when it differs from the current one. A view bound to a result
    /// therefore updates when any of the seven fields changes. Each field starts as "".
    /// </summary>
    public class ITB_O_0316R_Data : BindableBase
    {
        private string _schNo = "";

        public string schNo
        {
            get { return _schNo; }
            set { SetProperty(ref _schNo, value); }
        }
        private string _lineName = "";

        public string lineName
        {
            get { return _lineName; }
            set { SetProperty(ref _lineName, value); }
        }
        private string _schDate = "";

        public string schDate
        {
            get { return _schDate; }
            set { SetProperty(ref _schDate, value); }
        }
        private string _schTime = "";

        public string schTime
        {
            get { return _schTime; }
            set { SetProperty(ref _schTime, value); }
        }
        private string _driverId = "";

        public string driverId
        {
            get { return _driverId; }
            set { SetProperty(ref _driverId, value); }
        }
        private string _driverName = "";

        public string driverName
        {
            get { return _driverName; }
            set { SetProperty(ref _driverName, value); }
        }
        private string _busId = "";

        public string busId
        {
            get { return _busId; }
            set { SetProperty(ref _busId, value); }
        }
    }
}
