/*
 * Paged response whose ITB_O_0602R_Data entries keep payType and status as raw code strings.
 * PaymentType and PaymentStatus turn those codes into descriptions of the PaymentType and
 * PaymentStatus enums each time they are read. Every other entry field is a plain string that
 * starts empty.
 */
using System;
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0602R : ITB_O_0000R
    {
        public bool isEnd { get; set; } = true;
        public List<ITB_O_0602R_Data> list { get; set; } = new List<ITB_O_0602R_Data>();
    }
    public class ITB_O_0602R_Data : BaseBindableClass
    {
        public string PaymentType
        {
            get
            {
                // Tries GetValueFromCode for PaymentType and then GetDescription. If either call
                // throws, the raw payType string is returned, so a code that cannot be handled
                // shows as itself instead of failing.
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
                // Uses the same fallback as PaymentType, applied to status and the PaymentStatus
                // enum.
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

        public string id { get; set; } = "";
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
        public string status { get; set; } = "";
    }
}
