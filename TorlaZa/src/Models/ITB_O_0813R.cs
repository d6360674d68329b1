/*
 * Response listing items whose prices are integers, with View properties picking the price, points
 * and label by pay_category.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0813R : ITB_O_0000R
    {
        public List<ITB_O_0813R_Detail> list { get; set; } = new List<ITB_O_0813R_Detail>();
    }

    public class ITB_O_0813R_Detail : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string title { get; set; } = "";

        public string image { get; set; } = "";

        public string pay_category { get; set; } = "";

        public int price { get; set; }

        public int reward_point { get; set; }

        public int reward_price { get; set; }

        public int promo_price { get; set; }

        /// <summary>
        /// Categories "1", "2" and "3" pick price, reward_price and promo_price; any other value
        /// gives 0 rather than an empty string.
        /// </summary>
        public int ViewPrice => pay_category switch
        {
            "1" => price,
            "2" => reward_price,
            "3" => promo_price,
            _ => 0,
        };

        /// <summary>
        /// Points show only for category "2"; every other category gives 0.
        /// </summary>
        public int ViewPoint => pay_category == "2" ? reward_point : 0;

        public string ViewPriceTitle => pay_category switch
        {
            "1" => "售價",
            "2" => "加價購",
            "3" => "優惠價",
            _ => "售價",
        };
    }
}
