/*
 * Response grouping order data: totals and a point balance at the top, then companies, each
 * holding detail rows that hold their own option lists. ITB_O_0805R_Detail keeps style, size,
 * inventory and qty behind SetProperty. It derives display text from the raw strings: a style
 * label, the leading part of the times, the price for its pay_category and line totals. TotalPrice
 * and TotalPoint read ViewPrice, ViewPoint and qty, so a change to any of these changes the line
 * totals.
 */
using System;
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0805R : ITB_O_0000R
    {
        public int bnsPoint { get; set; }

        public int totalAmount { get; set; }

        public int totalAmountPoint { get; set; }

        public int totalShippingFee { get; set; }

        public bool isInvoice { get; set; } = true;

        public List<ITB_O_0805R_Company> companyList { get; set; } = new List<ITB_O_0805R_Company>();

        /// <summary>
        /// Adds shipping to the item total, so 500 plus 60 shipping gives 560; points are not
        /// included.
        /// </summary>
        public int Subtotal { get => totalAmount + totalShippingFee; }
    }

    public class ITB_O_0805R_Company : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string name { get; set; } = "";

        public string image { get; set; } = "";

        public int amount { get; set; }

        public int shipping_fee { get; set; }

        public int free_shipping { get; set; }

        public List<ITB_O_0805R_Detail> detail { get; set; } = new List<ITB_O_0805R_Detail>();
    }

    public class ITB_O_0805R_Detail : BaseBindableClass
    {
        public string shopCartId { get; set; } = "";

        public string id { get; set; } = "";

        public string type { get; set; } = "";

        private string _style = "";
        public string style
        {
            get => _style;
            set => SetProperty(ref _style, value);
        }

        /// <summary>
        /// Maps the style code to a label: "1" 款式, "2" 口味, "3" 房型. An empty style gives "", and any
        /// other code falls back to 款式.
        /// </summary>
        public string StyleName => style switch
        {
            "1" => "款式",
            "2" => "口味",
            "3" => "房型",
            "" => "",
            _ => "款式",
        };

        private string _size = "";
        public string size
        {
            get => _size;
            set => SetProperty(ref _size, value);
        }

        public string pickup_location { get; set; } = "";

        public string return_location { get; set; } = "";

        private int _inventory;
        public int inventory
        {
            get => _inventory;
            set => SetProperty(ref _inventory, value);
        }

        public string product_id { get; set; } = "";

        public string product_title { get; set; } = "";

        public string product_image { get; set; } = "";

        public string pay_category { get; set; } = "";

        public string price { get; set; } = "";

        public string reward_point { get; set; } = "";

        public string reward_price { get; set; } = "";

        public string promo_price { get; set; } = "";

        public string pay_mode { get; set; } = "";

        public string pickup_time { get; set; } = "";

        public string return_time { get; set; } = "";

        public string shipping_status { get; set; } = "";

        /// <summary>
        /// Option rows nested under this one detail row; the list starts empty.
        /// </summary>
        public List<ITB_O_0805R_Option> detail { get; set; } = new List<ITB_O_0805R_Option>();

        private int _qty;
        public int qty
        {
            get => _qty;
            set => SetProperty(ref _qty, value);
        }

        public string ViewPickupTime
        {
            get
            {
                // Keeps the text before the first space, so "A B" shows "A" and " B" shows "";
                // without a space, the whole value is returned.
                var arr = pickup_time.Split(' ');
                return arr == null || arr.Length < 2 ? pickup_time : arr[0];
            }
        }

        public string ViewReturnTime
        {
            get
            {
                var arr = return_time.Split(' ');
                return arr == null || arr.Length < 2 ? return_time : arr[0];
            }
        }

        public string ViewPrice => pay_category switch
        {
            "1" => price,
            "2" => reward_price,
            "3" => promo_price,
            _ => "",
        };

        /// <summary>
        /// ViewPrice goes through GetInt with 0 as its fallback argument and is then multiplied by
        /// qty: if "120" reads as 120 and qty is 3, the result is "360".
        /// </summary>
        public string TotalPrice => (ViewPrice.GetInt(0) * qty).ToString();

        public string ViewPoint => pay_category == "2" ? reward_point : "";

        /// <summary>
        /// Same pattern for points; ViewPoint is "" unless pay_category is "2", so other categories
        /// go through the fallback.
        /// </summary>
        public string TotalPoint => (ViewPoint.GetInt(0) * qty).ToString();

        public string CompID { get; set; } = "";

    }

    public class ITB_O_0805R_Option : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string style { get; set; } = "";

        public string size { get; set; } = "";

        public string pickup_location { get; set; } = "";

        public string return_location { get; set; } = "";

        public string inventory { get; set; } = "";
    }
}
