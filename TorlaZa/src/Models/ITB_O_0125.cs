namespace TorlaZa.Models
{
    /// <summary>
    /// 領取優惠券
    /// </summary>
    public class ITB_O_0125 : ITB_O_0000
    {
        //業者代碼
        public string compId { get; set; } = "";
        //優惠券代碼
        public string cpnId { get; set; } = "";
    }
}
