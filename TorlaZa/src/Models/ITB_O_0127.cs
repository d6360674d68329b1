namespace TorlaZa.Models
{
    /// <summary>
    /// 使用優惠券
    /// </summary>
    public class ITB_O_0127 : ITB_O_0000
    {
        //優惠券序號
        public string couponSn { get; set; } = "";
    }
}
