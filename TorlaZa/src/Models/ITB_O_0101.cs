/*
 * Request carrying phone, pwd, pwdCk, email and the two recmd strings. Every field defaults to an
 * empty string, so unset values never reach a caller as null.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0101 : RequestBase
    {
        public string phone { get; set; } = "";
        public string pwd { get; set; } = "";
        public string pwdCk { get; set; } = "";
        public string email { get; set; } = "";
        //禮卷代碼
        public string recmdName { get; set; } = "";
        //推薦人
        public string recmdNote { get; set; } = "";
    }
}
