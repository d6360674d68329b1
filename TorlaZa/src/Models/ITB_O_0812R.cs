using System;
using System.Collections.Generic;
using System.Linq;
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using public_code;
#endif
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.Models
{
    public class ITB_O_0812R : ITB_O_0000R
    {
        public string sale_rec_no { get; set; } = "";

        public string id { get; set; } = "";

        public string billId { get; set; } = "";

        public string time { get; set; } = "";

        public string company_id { get; set; } = "";

        public string company_name { get; set; } = "";

        /// <summary>
        /// Kept when the response omits the field. An explicit null from the server replaces it.
        /// </summary>
        public string company_image { get; set; } = "icon_bottomnavi_sales";

        public int total_amount { get; set; }
        /// <summary>
        /// Numeric amounts get text twins for binding: Price, Point, Refund and Delivery.
        /// </summary>
        public string Price => total_amount.ToString();

        public int total_point { get; set; }
        public string Point => total_point.ToString();

        public int refund_total { get; set; }
        public string Refund => refund_total.ToString();

        public int delivery_amount { get; set; }
        public string Delivery => delivery_amount.ToString();

        public string pay_type { get; set; } = "";
        /// <summary>
        /// An unmappable pay_type falls back to showing the raw code.
        /// </summary>
        public string PaymentType
        {
            get
            {
                try
                {
                    return EnumExtension.GetValueFromCode<PaymentType>(pay_type).GetDescription();
                }
                catch (Exception)
                {
                    return pay_type;
                }
            }
        }

        public string delivery_name { get; set; } = "";
        /// <summary>
        /// Status "0" shows 尚未出貨 and "1" shows 取消訂單. Every other status shows the carrier name.
        /// Keep the codes in step with DeliveryNo and DeliveryNo_Color.
        /// </summary>
        public string DeliveryName => status switch
        {
            "0" => "尚未出貨",
            "1" => "取消訂單",
            _ => delivery_name,
        };

        public string delivery_no { get; set; } = "";
        /// <summary>
        /// Uses the same status mapping as DeliveryName, but falls back to the tracking number.
        /// </summary>
        public string DeliveryNo => status switch
        {
            "0" => "尚未出貨",
            "1" => "取消訂單",
            _ => delivery_no,
        };

        public string delivery_link { get; set; } = "";

        /// <summary>
        /// Blue only when both a link and a tracking number exist and the status is neither "0" nor
        /// "1". Otherwise gray, matching the cases where DeliveryNo shows a status text.
        /// </summary>
        public Color DeliveryNo_Color
        {
            get
            {
                if (string.IsNullOrEmpty(delivery_link) || string.IsNullOrEmpty(delivery_no) || status == "0" || status == "1")
                    return Color.Gray;
                return Color.Blue;
            }
        }

        public string status { get; set; } = "";

        public string recipient { get; set; } = "";

        public string recipient_address { get; set; } = "";

        public string recipient_tel { get; set; } = "";

        public string recipient_mail { get; set; } = "";

        public int detail_count { get; set; }

        /// <summary>
        /// No default, so the list stays null until it is assigned. Binders must allow for null.
        /// </summary>
        private List<ITB_O_0812R_Detail> _list;
        public List<ITB_O_0812R_Detail> list
        {
            get => _list;
            set => SetProperty(ref _list, value);
        }

        public Dictionary<string, string> status_history { get; set; } = new Dictionary<string, string>();
    }

    public class ITB_O_0812R_Detail : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string type { get; set; } = "";
        /// <summary>
        /// Chooses the label from type: "1" 款式, "2" 口味, "3" 房型, with anything else falling back to
        /// 款式.
        /// </summary>
        public string StyleName => type switch
        {
            "1" => "款式",
            "2" => "口味",
            "3" => "房型",
            _ => "款式",
        };

        public string style { get; set; } = "";

        public string size { get; set; } = "";

        /// <summary>
        /// Joins the non-empty style and size with "/", so "紅" and "L" give "紅/L". One value alone
        /// is shown by itself, and neither gives "".
        /// </summary>
        public string StyleInfo
        {
            get
            {
                var list = new List<string>();
                if (!string.IsNullOrEmpty(style))
                    list.Add(style);
                if (!string.IsNullOrEmpty(size))
                    list.Add(size);
                return string.Join("/", list);
            }
        }

        public string pickup_location { get; set; } = "";

        public string return_location { get; set; } = "";

        public string product_title { get; set; } = "";

        public string product_image { get; set; } = "";

        public int qty { get; set; }

        public int amount { get; set; }
        public string Price => amount.ToString();

        public int amount_point { get; set; }
        public string Point => amount_point.ToString();

        public string pay_category { get; set; } = "";

        public string pickup_time { get; set; } = "";

        public string return_time { get; set; } = "";
    }
}
