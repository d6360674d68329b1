using System;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// Search condition kept between the search pages, and the payload of the Umaji deep link.
    /// Not sent as is: Request0303 copies it into ITB_O_0303.
    /// </summary>
    public class ITB_O_0303_ViewData : BaseBindableClass
    {
        public string begStnName { get; set; } = "";
        public string endStnName { get; set; } = "";
        public DateTime timeDT { get; set; } = DateTime.Now;
        /// <summary>
        /// timeDT in the format sent to the server.
        /// </summary>
        public string time
        {
            get { return timeDT.ToString("yyyy-MM-dd HH:mm"); }
        }
        //業者代碼
        public List<string> compIds { get; set; } = new List<string>();
        //服務設施 WIFI/USB/WC
        public List<string> serviceIds { get; set; } = new List<string>();
        //排序 P
        public string sort { get; set; } = "";
        //Umaji訂單識別碼
        public string UmajiID { get; set; } = "";
    }
}
