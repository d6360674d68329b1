namespace TorlaZa.Models
{
    /// <summary>
    /// 發送簡訊驗證碼. Sent before login, so it derives from RequestBase.
    /// </summary>
    public class ITB_O_0105 : RequestBase
    {
        //使用者手機號碼
        public string phone { get; set; } = "";
    }
}
