/*
 * Detail response for one sale. It holds header strings from compId to recipient_mail and a list
 * of ITB_O_0603R_Data line items. PaymentType and PaymentStatus turn the raw payType and status
 * codes into enum descriptions, with the same fallback as ITB_O_0602R_Data. Each line item derives
 * display text from its own raw fields. StyleName depends on type, StyleInfo on style and size,
 * and Price and Point on the integers amount and amount_point.
 */
using System;
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0603R: ITB_O_0000R
    {
        public string PaymentType
        {
            get
            {
                // If GetValueFromCode or GetDescription throws, the raw payType is returned, so
                // reading this getter never passes their exceptions on.
                try
                {
                    return payType.GetValueFromCode<Models.PaymentType>().GetDescription();
                }
                catch (Exception)
                {
                    return payType;
                }
            }
        }

        public string PaymentStatus
        {
            get
            {
                // Uses the same fallback for status and PaymentStatus. status starts as
                // string.Empty, so an empty code returns empty when the lookup throws.
                try
                {
                    return status.GetValueFromCode<Models.PaymentStatus>().GetDescription();
                }
                catch (Exception)
                {
                    return status;
                }
            }
        }

        public string compId { get; set; } = "";
        public string compName { get; set; } = "";
        public string compLogo { get; set; } = "";
        public string custName { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string totCount { get; set; } = "";
        public string totPrice { get; set; } = "";
        public string totPoint { get; set; } = "";
        public string saleTime { get; set; } = "";
        public string payType { get; set; } = "";
        public string status { get; set; } = string.Empty;
        public string billId { get; set; } = "";
        public string phoneNum { get; set; } = "";
        public string email { get; set; } = "";
        public string delivery_amount { get; set; } = "";
        public string delivery_name { get; set; } = "";
        public string delivery_no { get; set; } = "";
        public string recipient { get; set; } = "";
        public string recipient_address { get; set; } = "";
        public string recipient_tel { get; set; } = "";
        public string recipient_mail { get; set; } = "";
        public List<ITB_O_0603R_Data> list { get; set; } = new List<ITB_O_0603R_Data>();
    }
    public class ITB_O_0603R_Data : BaseBindableClass
    {
        public string StyleName
        {
            get
            {
                // type is compared as a string. "1", "2" and "3" each choose a label, and any
                // other value, including empty or null, gets the same label as "1".
                switch (type)
                {
                    case "1":
                        return @"款式";
                    case "2":
                        return @"口味";
                    case "3":
                        return @"房型";
                    default:
                        return @"款式";
                }
            }
        }
        public string StyleInfo
        {
            get
            {
                // Adds style and then size, skipping any that are null or empty, and joins them
                // with "/". Style "Red" with size "L" gives "Red/L", one value gives just that
                // value, and none gives an empty string.
                List<string> info = new List<string>();

                if (!string.IsNullOrEmpty(style))
                {
                    info.Add(style);
                }
                if (!string.IsNullOrEmpty(size))
                {
                    info.Add(size);
                }
                return string.Join("/", info);
            }
        }
        public int qty { get; set; }
        public int amount { get; set; }
        public string Price
        {
            get
            {
                // Shows amount with plain int formatting and no thousands separator, so 1200 gives
                // "1200".
                return amount.ToString();
            }
        }
        public int amount_point { get; set; }
        public string Point
        {
            get
            {
                // Shows amount_point in the same plain format as Price.
                return amount_point.ToString();
            }
        }
        public string id { get; set; } = "";
        public string type { get; set; } = "";
        public string style { get; set; } = "";
        public string size { get; set; } = "";
        public string pickup_location { get; set; } = "";
        public string return_location { get; set; } = "";
        public string product_title { get; set; } = "";
        public string product_image { get; set; } = "";
        public string pay_category { get; set; } = "";
        public string pickup_time { get; set; } = "";
        public string return_time { get; set; } = "";

    }
}
