namespace TorlaZa.Models
{
    /// <summary>
    /// 取得可領取的優惠券
    /// </summary>
    public class ITB_O_0124 : ITB_O_0000
    {
    }
}
