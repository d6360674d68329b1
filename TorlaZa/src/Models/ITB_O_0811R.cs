/*
 * Paged history response: CurrentPage and isEnd describe the page, and each ITB_O_0811R_Detail
 * holds one record's company, amounts, codes and status history. Two properties turn codes into
 * display text through EnumExtension, and each catches any exception so the getter itself does not
 * throw on a code that fails to map.
 */
using System;
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0811R : ITB_O_0000R
    {
        public int CurrentPage { get; set; }

        public bool isEnd { get; set; }

        public List<ITB_O_0811R_Detail> list { get; set; } = new List<ITB_O_0811R_Detail>();
    }

    public class ITB_O_0811R_Detail : BaseBindableClass
    {
        public string sale_rec_no { get; set; } = "";

        public string id { get; set; } = "";

        public string time { get; set; } = "";

        public string company_id { get; set; } = "";

        public string company_name { get; set; } = "";

        public string company_image { get; set; } = "";

        public int total_amount { get; set; }

        public int total_point { get; set; }

        public int delivery_amount { get; set; }

        public string pay_type { get; set; } = "";

        public string status { get; set; } = "";

        /// <summary>
        /// Neither mapping below reads pay_status; PaymentStatus reads status.
        /// </summary>
        public string pay_status { get; set; } = "";

        public int detail_count { get; set; }

        /// <summary>
        /// Starts as an empty dictionary rather than null.
        /// </summary>
        public Dictionary<string, string> status_history { get; set; } = new Dictionary<string, string>();

        public string PaymentType
        {
            get
            {
                try
                {
                    // Looks up pay_type as a PaymentType code and shows its description; if the
                    // lookup or the description throws, the raw pay_type text is shown instead.
                    return EnumExtension.GetValueFromCode<PaymentType>(pay_type).GetDescription();
                }
                catch (Exception)
                {
                    return pay_type;
                }
            }
        }

        /// <summary>
        /// Maps status through PaymentStatus. A value that fails to map shows as an
        /// empty string, not as the raw code.
        /// </summary>
        public string PaymentStatus
        {
            get
            {
                try
                {
                    return EnumExtension.GetValueFromCode<PaymentStatus>(status).GetDescription();
                }
                catch (Exception)
                {                    
                    return "";
                }
            }
        }
    }
}
