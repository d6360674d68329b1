namespace TorlaZa.Models
{
    /// <summary>
    /// 取得會員可用點數
    /// </summary>
    public class ITB_O_0122 : ITB_O_0000
    {
    }
}
