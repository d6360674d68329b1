/*
 * Request and answer for paged bulletins. The request sends the page number as a string that
 * starts at "1". Each bulletin in the answer carries its own read flag.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 公告, paged. The read flag is kept per member.
    /// </summary>
    public class ITB_O_0210 : ITB_O_0000
    {
        //查詢頁次
        public string page { get; set; } = "1";
    }

    public class ITB_O_0210R : ITB_O_0000R
    {
        /// <summary>
        /// Defaults to true, so an answer that leaves the flag out reads as the last page.
        /// </summary>
        public bool isEnd { get; set; } = true;
        public List<ITB_O_0210R_Data> list { get; set; } = new List<ITB_O_0210R_Data>();
    }

    public class ITB_O_0210R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string title { get; set; } = "";
        public string content { get; set; } = "";
        public string time { get; set; } = "";
        public bool isRead { get; set; }
    }
}
