namespace TorlaZa.Models
{
    /// <summary>
    /// 取得我的優惠券
    /// </summary>
    public class ITB_O_0126 : ITB_O_0000
    {
        //優惠券類型 1:優惠 2:商品兌換
        public string couponType { get; set; } = "";
        //查詢起始日(yyyy-MM-dd HH:mm)
        public string searchTimeS { get; set; } = "";
        //查詢截止日(yyyy-MM-dd HH:mm)
        public string searchTimeE { get; set; } = "";
        //查詢頁次
        public string pageIndex { get; set; } = "1";
    }
}
