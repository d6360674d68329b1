/*
 * Response listing ITB_O_0701R_Data entries. Each has bankNo, cardToken, cardName, cardNumber,
 * cardType and cardStatus from the data, a bindable IsSelected flag that starts false, and Image,
 * which turns cardType into an icon resource name on every read.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;

namespace TorlaZa.Models
{
    public class ITB_O_0701R : ITB_O_0000R
    {
        /// <summary>
        /// 綁定卡片列表
        /// </summary>
        public List<ITB_O_0701R_Data> list { get; set; } = new List<ITB_O_0701R_Data>();
    }
    public class ITB_O_0701R_Data : BaseBindableClass
    {
        /// <summary>
        /// IsSelected is the only property here that goes through SetProperty. The card fields are
        /// plain auto-properties, so only a selection change is signalled.
        /// </summary>
        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value); }
        }


        /// <summary>
        /// 銀行代號
        /// </summary>
        public string bankNo { get; set; } = "";
        /// <summary>
        /// 綁定卡片識別token
        /// </summary>
        public string cardToken { get; set; } = "";
        /// <summary>
        /// 卡片名稱
        /// </summary>
        public string cardName { get; set; } = "";
        /// <summary>
        /// 卡號
        /// </summary>
        public string cardNumber { get; set; } = "";
        /// <summary>
        /// 卡別
        /// </summary>
        public string cardType { get; set; } = "";
        /// <summary>
        /// 卡片狀態
        /// </summary>
        public string cardStatus { get; set; } = "";
        public string Image
        {
            get
            {
                // "1", "2" and "3" each choose their own icon. "4", "5", "6" and any other value,
                // including empty or null, fall back to icon_card_creditcard.
                switch (this.cardType) 
                {
                    case "1":
                        return @"icon_card_visa";
                    case "2":
                        return @"icon_card_mastercard";
                    case "3":
                        return @"icon_card_jcb";
                    case "4":
                        return @"icon_card_creditcard";
                    case "5":
                        return @"icon_card_creditcard";
                    case "6":
                        return @"icon_card_creditcard";
                    default:
                        return @"icon_card_creditcard";
                }
            }
        }
    }
}
