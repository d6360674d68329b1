namespace TorlaZa.Models
{
    /// <summary>
    /// 註冊推播Token. Guests send it too, with an empty memberToken.
    /// </summary>
    public class ITB_O_0109 : ITB_O_0000
    {
        //裝置類型 1:iOS 2:Android
        public string deviceType { get; set; } = "";
        //裝置識別碼
        public string deviceUUID { get; set; } = "";
        //推播Token
        public string deviceToken { get; set; } = "";
    }
}
