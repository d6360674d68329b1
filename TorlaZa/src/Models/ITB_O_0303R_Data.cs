/*
 * Holds one schedule entry: ids, seat count and ticket limit as strings, amenity and day flags,
 * and integer price and subsidy.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0303R_Data
    {
        private string _schTime { get; set; } = "";
        /// <summary>
        /// The setter stores the value as given, and the getter swaps each "/" for "-", so "12/30"
        /// reads back as "12-30". Assign a non-null string, since the getter calls Replace on it.
        /// </summary>
        public string schTime {
            get { return _schTime.Replace("/","-"); }
            set { this._schTime = value; }
        }
        public string compId { get; set; } = "";
        public string begStnId { get; set; } = "";
        public string endStnId { get; set; } = "";
        public string schNo { get; set; } = "";
        public string carType { get; set; } = "";
        public string emptySeats { get; set; } = "";
        /// <summary>
        /// A string, not a number, and it starts at "6" until assigned.
        /// </summary>
        public string tktLimit { get; set; } = "6";

        public bool assignSeat { get; set; }
        public bool wifi { get; set; }
        public bool usb { get; set; }
        public bool wc { get; set; }
        public string note { get; set; } = "";
        public int price { get; set; }
        public int subsidy { get; set; }
        public bool isDay { get; set; }
        public bool needReal { get; set; }
    }
}
