/*
 * Paged company response: the company's name, image, description and shipping values, an isEnd
 * flag and a list of items.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0814R : ITB_O_0000R
    {
        public string id { get; set; } = "";

        public string name { get; set; } = "";

        public string image { get; set; } = "";

        public string description { get; set; } = "";

        /// <summary>
        /// Shipping values are strings here, unlike the integer shipping fields in ITB_O_0804R.
        /// </summary>
        public string shipping_fee { get; set; } = "";

        public string shipping_free { get; set; } = "";

        public bool isEnd { get; set; }

        public List<ITB_O_0814R_Detail> list { get; set; } = new List<ITB_O_0814R_Detail>();
    }

    public class ITB_O_0814R_Detail : BaseBindableClass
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
        /// Unlike ITB_O_0813R_Detail, these View fields are plain settable strings, not derived
        /// from pay_category; they stay "" until something assigns them.
        /// </summary>
        public string ViewPrice { get; set; } = "";

        public string ViewPoint { get; set; } = "";

        public string ViewPriceTitle { get; set; } = "";
    }
}
