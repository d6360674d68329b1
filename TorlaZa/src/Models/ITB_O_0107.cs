namespace TorlaZa.Models
{
    /// <summary>
    /// 忘記密碼, the temporary password is sent by SMS.
    /// </summary>
    public class ITB_O_0107 : RequestBase
    {
        //使用者手機號碼
        public string phone { get; set; } = "";
        //使用者信箱
        public string email { get; set; } = "";
    }
}
