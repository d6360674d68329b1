/*
 * Response for one sale record: money and point totals, delivery, a numeric payment status and a
 * list of line details.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0810R : ITB_O_0000R
    {
        public int totalAmount { get; set; }

        public int totalAmountPoint { get; set; }

        public int totalDelivery { get; set; }

        public int payStatus { get; set; }

        /// <summary>
        /// Unlike the integer totals, bnsPoint is a string and defaults to "".
        /// </summary>
        public string bnsPoint { get; set; } = "";

        public List<ITB_O_0810R_Detail> list { get; set; } = new List<ITB_O_0810R_Detail>();
    }

    public class ITB_O_0810R_Detail : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string type { get; set; } = "";

        public string style { get; set; } = "";

        public string size { get; set; } = "";

        public string pickup_location { get; set; } = "";

        public string return_location { get; set; } = "";

        public string product_title { get; set; } = "";

        public string product_image { get; set; } = "";

        /// <summary>
        /// Each line carries its own qty, amount and amount_point as integers; no totals are
        /// computed from them here.
        /// </summary>
        public int qty { get; set; }

        public int amount { get; set; }

        public int amount_point { get; set; }

        public string pay_category { get; set; } = "";

        public string pickup_time { get; set; } = "";

        public string return_time { get; set; } = "";
    }
}
