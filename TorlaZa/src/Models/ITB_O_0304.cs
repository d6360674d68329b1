/*
 * Defines a price lookup: the request names a schedule by station, company, schedule number, time
 * and car type, and the response returns one priced entry per ticket kind.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Prism.Mvvm;

namespace TorlaZa.Models
{
    public class ITB_O_0304 : RequestBase
    {
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string compId { get; set; } = "";
        public string schNo { get; set; } = "";
        public string schTime { get; set; } = "";
        public string carType { get; set; } = "";
    }

    public class ITB_O_0304R : ITB_O_0000R
    {
        public string compId { get; set; } = "";
        public string schNo { get; set; } = "";
        /// <summary>
        /// Starts as an empty list, so a response with no entries can still be looped over.
        /// </summary>
        public List<ITB_O_0304R_Data> tktPriceList { get; set; } = new List<ITB_O_0304R_Data>();
    }

    /// <summary>
    /// Only tktKindId, tktKindName and tktPrice go through Prism's SetProperty, which raises
    /// PropertyChanged only when the new value differs. The other properties are plain, so changing
    /// them does not notify bound views.
    /// </summary>
    public class ITB_O_0304R_Data : BindableBase
    {
        private string _tktKindId = "";
        public string tktKindId {
            get { return _tktKindId; }
            set {  this.SetProperty(ref _tktKindId, value); }
        }
        private string _tktKindName = "";
        public string tktKindName {
            get { return _tktKindName; }
            set { this.SetProperty(ref _tktKindName, value); }
        }
        /// <summary>
        /// Fees are numeric text, defaulting to "0" rather than "".
        /// </summary>
        public string processFee  { get; set; } = "0";

        public string subsidy  { get; set; } = "0";

        public string tktKindNote  { get; set; } = "";

        private string _tktPrice = "";
        public string tktPrice {
            get { return _tktPrice; }
            set { this.SetProperty(ref _tktPrice, value); }
        }

        public string tktPriceCut { get; set; } = "";
    }
}
