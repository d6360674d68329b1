/*
 * Claimable-coupon reply: ITB_O_0124R holds result, message and a list of ITB_O_0124R_Data, one
 * per coupon, with every text field starting empty.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0124R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //優惠券列表
        public List<ITB_O_0124R_Data> list { get; set; } = new List<ITB_O_0124R_Data>();
    }

    /// <summary>
    /// compId and cpnId together form the pair that ITB_O_0125 sends to claim this coupon.
    /// </summary>
    public class ITB_O_0124R_Data
    {
        //業者代碼
        public string compId { get; set; } = "";
        //優惠券代碼
        public string cpnId { get; set; } = "";
        //優惠券名稱
        public string cpnName { get; set; } = "";
        //優惠券圖片(base64)
        public string cpnPic { get; set; } = "";
        //優惠券說明
        public string cpnDesc { get; set; } = "";
        //使用期間
        public string availableDateSE { get; set; } = "";
        //兌換期間
        public string exchangeDateSE { get; set; } = "";
        //狀態 Y:可領取 N:不符資格 F:已領完 E:已領取
        public string status { get; set; } = "";
    }
}
