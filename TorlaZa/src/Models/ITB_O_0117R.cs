using Prism.Mvvm;
using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// isEnd defaults to true, as in ITB_O_0605R.
    /// </summary>
    public class ITB_O_0117R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //是否為最後一頁
        public bool isEnd { get; set; } = true;
        //點數紀錄列表
        public List<ITB_O_0117R_Data> list { get; set; } = new List<ITB_O_0117R_Data>();
    }

    /// <summary>
    /// One point transaction, mirroring ITB_O_0605R_Data.
    /// </summary>
    public class ITB_O_0117R_Data : BindableBase
    {
        //業者名稱
        public string compName { get; set; } = "";
        //交易說明
        public string transDesc { get; set; } = "";
        //交易序號
        public string payRecNo { get; set; } = "";
        //交易日期時間
        public string transDateTime { get; set; } = "";
        //點數(負值為扣除;正值為增加)
        public string bonusPoint { get; set; } = "";
    }
}
