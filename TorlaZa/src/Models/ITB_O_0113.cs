namespace TorlaZa.Models
{
    /// <summary>
    /// 取得常用路線
    /// </summary>
    public class ITB_O_0113 : ITB_O_0000
    {
    }
}
