/*
 * Defines a sale record detail lookup for a member. The response gives company, schedule,
 * stations, amenities, payment state and one line per ticket. Station names are cleaned on read,
 * and amenity flags are also exposed as "1"/"0" strings that Json.NET skips.
 */
using System;
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Newtonsoft.Json;

namespace TorlaZa.Models
{
    public class ITB_O_0309 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string saleRecNo { get; set; } = "";
    }

    public class ITB_O_0309R : ITB_O_0000R
    {
        public string compId { get; set; } = "";
        public string compName { get; set; } = "";
        public string compLogo { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string schNo { get; set; } = "";
        public string schTime { get; set; } = "";
        /// <summary>
        /// The raw name is public too, so callers that need the unstripped text can read it here.
        /// </summary>
        public string _begStnName { get; set; } = "";
        public string begStnName {
            // Every "&" and "/" is removed, so "A&B/C" reads back as "ABC". The stored value must
            // not be null, because Replace is called on it.
            get { return _begStnName.Replace("&","").Replace("/", ""); }
            set { this._begStnName = value; }
        }
        public string begAreaName { get; set; } = "";
        public string _endStnName { get; set; } = "";
        public string endStnName {
            // Strips the same two characters as begStnName.
            get { return _endStnName.Replace("&", "").Replace("/", ""); }
            set { this._endStnName = value; }
        }
        public string endAreaName { get; set; } = "";
        public string begStnNote { get; set; } = "";
        public string bnsPoint { get; set; } = "";
        public bool wifi { get; set; }
        /// <summary>
        /// JsonIgnore keeps these derived strings out of Json.NET input and output. true gives "1",
        /// and false gives "0".
        /// </summary>
        [JsonIgnore]
        public string wifiStr { get { return wifi == true ? "1" : "0"; } }
        public bool usb { get; set; }
        [JsonIgnore]
        public string usbStr { get { return usb == true ? "1" : "0"; } }
        public bool wc { get; set; }
        [JsonIgnore]
        public string wcStr { get { return wc == true ? "1" : "0"; } }
        public bool isPay { get; set; }
        public bool isDay { get; set; }
        /// <summary>
        /// A public field rather than a property. Json.NET still reads and writes public fields by
        /// default.
        /// </summary>
        public List<ITB_O_0309R_Data> tktDtlList = new List<ITB_O_0309R_Data>();
        public int payStatus { get; set; }
        public string UmajiUUID { get; set; } = "";
        public string typeId { get; set; } = "";
    }

    /// <summary>
    /// All properties are plain auto-properties, so none of them goes through SetProperty.
    /// </summary>
    public class ITB_O_0309R_Data : BaseBindableClass
    {
        public bool isChange { get; set; }
        public bool isSelfBoarding { get; set; }
        public string seatNo { get; set; } = "";
        public string tktKindName { get; set; } = "";
        public string tktPrice { get; set; } = "";
        public string processFee { get; set; } = "";
        public string subsidy { get; set; } = "";
        public string selfBoarding { get; set; } = "";
    }
}
