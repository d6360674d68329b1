/*
 * Member profile reply: every field is a string that starts empty, except unReadCount, an int that
 * stays 0 until set; coded values such as sex and notice_status are kept as the server's text
 * codes.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0110R : ITB_O_0000R
    {
        /// <summary>
        /// result and message override the base members so they start as empty strings, not null.
        /// </summary>
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //姓名
        public string name { get; set; } = "";
        //性別 1:男 2:女
        public string sex { get; set; } = "";
        //帳號
        public string account { get; set; } = "";
        //生日(yyyy/MM/dd)
        public string birthday { get; set; } = "";
        //大頭照(base64)
        public string photo { get; set; } = "";
        /// <summary>
        /// Like the other text fields, email starts empty, so readers need no null check.
        /// </summary>
        public string email { get; set; } = "";
        //縣市
        public string city { get; set; } = "";
        //鄉鎮區
        public string district { get; set; } = "";
        //地址
        public string address { get; set; } = "";
        //證件類型
        public string idKind { get; set; } = "";
        //證件號碼
        public string idNum { get; set; } = "";
        //推播開關 1:開 0:關
        public string notice_status { get; set; } = "";
        //紅利點數
        public string bnsPoint { get; set; } = "";
        //即將到期點數
        public string expiringBnsPoint { get; set; } = "";
        //會員等級
        public string memLevel { get; set; } = "";
        //點數到期日
        public string expiringDate { get; set; } = "";
        //未讀訊息數
        public int unReadCount { get; set; }
    }
}
