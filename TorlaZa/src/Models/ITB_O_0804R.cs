/*
 * Detail response for one item: identity, company, images, pay_category pricing, descriptive text
 * fields, shipping numbers and a list of option rows. Computed View properties pick which price
 * and label to show from pay_category, and ShippingNote builds a one-line shipping text.
 * ITB_O_0804R_Info rows carry a title, content and an image whose stated size drives a display
 * height. Each string starts as "" and each list starts empty.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0804R : ITB_O_0000R
    {
        /// <summary>
        /// Category "1" shows price, "2" shows reward_price and "3" shows promo_price; any other
        /// value shows "", unlike ViewPriceTitle, which falls back to 售價.
        /// </summary>
        public string ViewPrice => pay_category switch
        {
            "1" => price,
            "2" => reward_price,
            "3" => promo_price,
            _ => "",
        };

        /// <summary>
        /// Points apply only to category "2"; every other category shows "" here.
        /// </summary>
        public string ViewPoint => pay_category == "2" ? reward_point : "";

        public string ViewPriceTitle => pay_category switch
        {
            "1" => "售價",
            "2" => "加價購",
            "3" => "優惠價",
            _ => "售價",
        };

        public int shipping_fee { get; set; }

        public int free_shipping { get; set; }

        /// <summary>
        /// Each part is added only when its number is above zero. A fee of 60 with a threshold of
        /// 1000 gives "運費 60 元，滿 1000 元免運". With only the threshold set, the text starts at the
        /// full-width comma. With both at zero, the text is "".
        /// </summary>
        public string ShippingNote => (shipping_fee > 0 ? $"運費 {shipping_fee} 元" : "") + (free_shipping > 0 ? $"，滿 {free_shipping} 元免運" : "");

        public string id { get; set; } = "";

        public string title { get; set; } = "";

        public string serial { get; set; } = "";

        public string company_id { get; set; } = "";

        public string company_name { get; set; } = "";

        public string company_image { get; set; } = "";

        public string type { get; set; } = "";

        public List<string> imageList { get; set; } = new List<string>();

        public string pay_category { get; set; } = "";

        public string price { get; set; } = "";

        public string promo_price { get; set; } = "";

        public string reward_point { get; set; } = "";

        public string reward_price { get; set; } = "";

        public List<ITB_O_0804R_Info> infoList { get; set; } = new List<ITB_O_0804R_Info>();

        public string name { get; set; } = "";

        public string brand { get; set; } = "";

        public string size { get; set; } = "";

        public string feature { get; set; } = "";

        public string model { get; set; } = "";

        public string made { get; set; } = "";

        public string style { get; set; } = "";

        public string material { get; set; } = "";

        public string capacity { get; set; } = "";

        public string content { get; set; } = "";

        public string pli_no { get; set; } = "";

        public string food_biz_no { get; set; } = "";

        public string edible_method { get; set; } = "";

        public string storage_method { get; set; } = "";

        public string storage_expiration { get; set; } = "";

        public string bank_trust { get; set; } = "";

        public string manual { get; set; } = "";

        public string vendor_name { get; set; } = "";

        public string vendor_tel { get; set; } = "";

        public string vendor_address { get; set; } = "";

        public string comment { get; set; } = "";

        public string shipping_status { get; set; } = "";

        public List<ITB_O_0804R_Detail> detail { get; set; } = new List<ITB_O_0804R_Detail>();
    }

    public class ITB_O_0804R_Info : BaseBindableClass
    {
        public string title { get; set; } = "";

        public string content { get; set; } = "";

        public string image { get; set; } = "";

        public int imageWidth { get; set; }

        public int imageHeight { get; set; }

        /// <summary>
        /// Scales 346.1 × BasicSpace by the image's height-to-width ratio, so 1000 wide and 500
        /// high gives 173.05 × BasicSpace; if either dimension is zero it returns 0 and never
        /// divides by zero.
        /// </summary>
        public double DynamicHeight
        {
            get
            {
                if (imageWidth != 0 && imageHeight != 0)
                    return 346.1 * BasicSpace * imageHeight / imageWidth;
                else
                    return 0;
            }
        }
    }

    public class ITB_O_0804R_Detail
    {
        public string id { get; set; } = "";

        public string style { get; set; } = "";

        public string size { get; set; } = "";

        public string pickup_location { get; set; } = "";

        public string return_location { get; set; } = "";

        public string inventory { get; set; } = "";
    }
}
