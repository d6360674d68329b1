/*
 * Paged response of items with string prices; each item's View properties choose the price, points
 * and label from pay_category.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0816R : ITB_O_0000R
    {
        public bool isEnd { get; set; }

        public List<ITB_O_0816R_Data> list { get; set; } = new List<ITB_O_0816R_Data>();
    }

    public class ITB_O_0816R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string title { get; set; } = "";

        public string image { get; set; } = "";

        public string pay_category { get; set; } = "";

        public string price { get; set; } = "";

        public string reward_point { get; set; } = "";

        public string reward_price { get; set; } = "";

        public string promo_price { get; set; } = "";

        /// <summary>
        /// Category "1" gives price, "2" gives reward_price, "3" gives promo_price and anything
        /// else gives "". ViewPriceTitle falls back to 售價 instead, so an unknown category shows the
        /// label with no price.
        /// </summary>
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
    }
}
