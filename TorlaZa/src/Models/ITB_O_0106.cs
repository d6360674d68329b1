namespace TorlaZa.Models
{
    /// <summary>
    /// 驗證簡訊驗證碼
    /// </summary>
    public class ITB_O_0106 : RequestBase
    {
        //使用者手機號碼
        public string phone { get; set; } = "";
        //簡訊驗證碼
        public string code { get; set; } = "";
    }
}
