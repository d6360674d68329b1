namespace TorlaZa.Models
{
    /// <summary>
    /// 取得刪除帳號原因
    /// </summary>
    public class ITB_O_0129 : ITB_O_0000
    {
    }
}
