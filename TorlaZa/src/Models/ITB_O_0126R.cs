/*
 * Paged reply of the member's coupons: isEnd starts true, so a reply that never sets it reads as
 * the last page.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0126R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //是否為最後一頁
        public bool isEnd { get; set; } = true;
        //優惠券列表
        public List<ITB_O_0126R_Data> list { get; set; } = new List<ITB_O_0126R_Data>();
    }

    /// <summary>
    /// couponSn is the value ITB_O_0127 sends to use this coupon; every field is text.
    /// </summary>
    public class ITB_O_0126R_Data
    {
        //優惠券序號
        public string couponSn { get; set; } = "";
        //兌換條碼(CODE_128)
        public string couponCode { get; set; } = "";
        //優惠券名稱
        public string cpnName { get; set; } = "";
        //優惠券圖片
        public string cpnPic { get; set; } = "";
        //優惠券說明
        public string cpnDesc { get; set; } = "";
        //兌換期限
        public string exchangeDate { get; set; } = "";
        //狀態 A:可使用 E:已使用 D:已過期 R:已退回
        public string status { get; set; } = "";
    }
}
