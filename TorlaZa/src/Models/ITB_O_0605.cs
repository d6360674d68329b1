namespace TorlaZa.Models
{
    /// <summary>
    /// pageIndex defaults to empty here, unlike the "1" used by the booking and ride history
    /// requests, so the caller must set it.
    /// </summary>
    public class ITB_O_0605 : ITB_O_0000
    {//GetCardTransHistory - 取得卡片消費歷史資料(ID 0605)
        /// <summary>
        /// 會員token
        /// </summary>
        public override string memberToken { get; set; } = "";
        /// <summary>
        /// 查詢頁次
        /// </summary>
        public string pageIndex { get; set; } = "";
        /// <summary>
        /// 查詢起始日(yyyy/MM/dd)
        /// </summary>
        public string searchTimeS { get; set; } = "";
        /// <summary>
        /// 查詢截止日(yyyy/MM/dd)
        /// </summary>
        public string searchTimeE { get; set; } = "";
    }
}
