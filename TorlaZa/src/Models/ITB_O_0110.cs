namespace TorlaZa.Models
{
    /// <summary>
    /// 取得會員資料. Must derive from ITB_O_0000: Request0110 copies request.memberToken into
    /// the new LoginInfo.
    /// </summary>
    public class ITB_O_0110 : ITB_O_0000
    {
    }
}
