using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 個人推播訊息, paged.
    /// </summary>
    public class ITB_O_0208 : ITB_O_0000
    {
        //查詢頁次
        public string page { get; set; } = "1";
    }

    /// <summary>
    /// isEnd is true only on the last page.
    /// </summary>
    public class ITB_O_0208R : ITB_O_0000R
    {
        public bool isEnd { get; set; } = true;
        public List<ITB_O_0208R_Data> list { get; set; } = new List<ITB_O_0208R_Data>();
    }

    public class ITB_O_0208R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string title { get; set; } = "";
        public string content { get; set; } = "";
        public string time { get; set; } = "";
        //類型 1:文字 2:網頁連結 3:APP內頁
        public string category { get; set; } = "";
        //網頁連結(category 2)
        public string link { get; set; } = "";
        //APP內頁代碼(category 3)
        public string deepLink { get; set; } = "";
        //活動編號(deepLink 2)
        public string activityId { get; set; } = "";
        public bool isRead { get; set; }
    }
}
