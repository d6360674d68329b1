/*
 * Order status codes, each paired with a Code string and a Chinese display Description.
 */
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models {

    /// <summary>
    /// Members have no explicit values, so each numeric value equals its Code, from Status_0
    /// through Status_7.
    /// </summary>
    public enum PaymentStatus {
        [Code("0")]
        [Description("訂單處理中")]
        Status_0,
        [Code("1")]
        [Description("取消訂單")]
        Status_1,
        [Code("2")]
        [Description("出貨中")]
        Status_2,
        [Code("3")]
        [Description("已送達")]
        Status_3,
        [Code("4")]
        [Description("已完成訂單")]
        Status_4,
        [Code("5")]
        [Description("申請退貨")]
        Status_5,
        [Code("6")]
        [Description("退貨處理中")]
        Status_6,
        [Code("7")]
        [Description("退貨完成")]
        Status_7,
    }
}
