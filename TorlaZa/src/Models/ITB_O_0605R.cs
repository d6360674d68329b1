using Prism.Mvvm;
using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// isEnd defaults to true, so a response without it stops further paging.
    /// </summary>
    public class ITB_O_0605R : ITB_O_0000R
    {
        /// <summary>
        /// 是否為最後一頁
        /// </summary>
        public bool isEnd { get; set; } = true;
        /// <summary>
        /// 消費歷史列表
        /// </summary>
        public List<ITB_O_0605R_Data> list { get; set; } = new List<ITB_O_0605R_Data>();
    }
    /// <summary>
    /// Card transaction row. Its auto-properties raise no change notification despite BindableBase.
    /// </summary>
    public class ITB_O_0605R_Data : BindableBase
    {
        /// <summary>
        /// 電子票證業者名稱
        /// </summary>
        public string compName { get; set; } = "";
        /// <summary>
        /// 交談說明
        /// </summary>
        public string transDesc { get; set; } = "";
        /// <summary>
        /// 消費序號
        /// </summary>
        public string payRecNo { get; set; } = "";
        /// <summary>
        /// 消費日期時間(yyyyMMdd hh:mm:ss)
        /// </summary>
        public string transDateTime { get; set; } = "";
        /// <summary>
        /// 消費金額(負值為扣除;正值為加值)
        /// </summary>
        public string transAmt { get; set; } = "";
    }
}
