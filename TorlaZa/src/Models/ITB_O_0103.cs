/*
 * Request carrying external-login fields: openType, openId, phone, email, photo, recmdName and
 * recmdNote. Every field is a string that defaults to empty, so any value the caller leaves unset
 * stays an empty string rather than null, including the photo address.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0103 : RequestBase
    {
        //登入類型
        public string openType { get; set; } = "";
        //使用者唯一ID
        public string openId { get; set; } = "";
        //使用者手機號碼
        public string phone { get; set; } = "";
        //使用者信箱
        public string email { get; set; } = "";
        //大頭照網址
        public string photo { get; set; } = "";
        //禮卷代碼
        public string recmdName { get; set; } = "";
        //推薦人
        public string recmdNote { get; set; } = "";
    }
}
