namespace TorlaZa.Models
{
    /// <summary>
    /// 變更密碼
    /// </summary>
    public class ITB_O_0112 : ITB_O_0000
    {
        //舊密碼
        public string oldPwd { get; set; } = "";
        //新密碼
        public string newPwd { get; set; } = "";
        //確認新密碼
        public string newPwdCk { get; set; } = "";
    }
}
