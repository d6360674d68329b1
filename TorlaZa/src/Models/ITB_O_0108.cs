namespace TorlaZa.Models
{
    /// <summary>
    /// 重設密碼, after logging in with the temporary password.
    /// </summary>
    public class ITB_O_0108 : RequestBase
    {
        //使用者手機號碼
        public string phone { get; set; } = "";
        //新密碼
        public string pwd { get; set; } = "";
        //確認新密碼
        public string pwdCk { get; set; } = "";
    }
}
