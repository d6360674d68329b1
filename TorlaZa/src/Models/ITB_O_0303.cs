using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// Schedule search. Built by Request0303 from ITB_O_0303_ViewData.
    /// </summary>
    public class ITB_O_0303 : RequestBase
    {
        public string begStnName { get; set; } = "";
        public string endStnName { get; set; } = "";
        //出發時間(yyyy-MM-dd HH:mm)
        public string time { get; set; } = "";
        //業者代碼
        public List<string> compIds { get; set; } = new List<string>();
        //服務設施 WIFI/USB/WC
        public List<string> serviceIds { get; set; } = new List<string>();
        //排序
        public string sort { get; set; } = "";
    }

    public class ITB_O_0303R : ITB_O_0000R
    {
        public List<ITB_O_0303R_Data> list { get; set; } = new List<ITB_O_0303R_Data>();
    }
}
