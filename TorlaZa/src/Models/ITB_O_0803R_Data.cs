/*
 * Bindable list item whose View properties turn raw fields into display text: a shortened title,
 * and a price, point and price label chosen by pay_category.
 */
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0803R_Data : BaseBindableClass
    {
        /// <summary>
        /// Titles of up to 18 characters show whole; longer ones show GetLeft(18) plus "...", so a
        /// 20-character title becomes 18 characters and an ellipsis.
        /// </summary>
        public string ViewTitle => title.Length <= 18 ? title : $"{title.GetLeft(18)}...";

        public string ViewPrice => pay_category switch
        {
            "1" => price,
            "2" => reward_price,
            "3" => promo_price,
            _ => "",
        };

        public string ViewPoint => pay_category == "2" ? reward_point : "";

        public string ViewPriceTitle => pay_category switch
        {
            "1" => "售價",
            "2" => "加價購",
            "3" => "優惠價",
            _ => "售價",
        };

        public string id { get; set; } = "";

        public string title { get; set; } = "";

        public string image { get; set; } = "";

        public string pay_category { get; set; } = "";

        public string price { get; set; } = "";

        public string reward_point { get; set; } = "";

        public string reward_price { get; set; } = "";

        public string promo_price { get; set; } = "";
    }
}
