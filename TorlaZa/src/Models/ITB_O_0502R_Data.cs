/*
 * Holds one group of tickets for display: plain strings and flags from the data, a tktDtlList of
 * ITB_O_0502R_tktDtl entries, and read-only getters that derive display text and font sizes from
 * schTime and tktDtlList on every read. The getters keep no cache, so a new schTime or list shows
 * the next time they are read. schTime and tktDtlList are plain auto-properties, so assigning them
 * raises no change notice for the derived values. Only the two background image names go through
 * SetProperty, and JsonIgnore keeps them out of JSON.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using Utility.Toolbox.Extensions;
using Newtonsoft.Json;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0502R_Data: BaseBindableClass
    {
        public bool wifi { get; set; }
        public bool usb { get; set; }
        public bool wc { get; set; }
        /// <summary>
        /// Returns the status of the first ticket in tktDtlList only, and null when the list is
        /// empty.
        /// </summary>
        public string tktStatus 
        {
            get
            {
                return this.tktDtlList.Select(s => s.tktStatus).FirstOrDefault();
            }
        }

        /// <summary>
        /// JsonIgnore keeps this and the bottom image name out of JSON. Both start with fixed
        /// resource names and are changed through SetProperty.
        /// </summary>
        private string _BG_top_Source = "bg_ticket_top";
        [JsonIgnore]
        public string BG_top_Source
        {
            get { return _BG_top_Source; }
            set { SetProperty(ref _BG_top_Source, value); }
        }

        private string _BG_bottom_Source = "bg_ticket_bottom_mutli";
        [JsonIgnore]
        public string BG_bottom_Source
        {
            get { return _BG_bottom_Source; }
            set { SetProperty(ref _BG_bottom_Source, value); }
        }

        public string compId { get; set; } = "";
        public string compName { get; set; } = "";
        public string compLogo { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string schTime { get; set; } = "";
        public string begStnName { get; set; }  = "";
        public string endStnName { get; set; }  = "";
        public string begAreaName { get; set; }  = "";
        public string begStnId { get; set; }  = "";
        public string endAreaName { get; set; }  = "";
        public string endStnId { get; set; }  = "";
        public string begStnNote { get; set; } = "";
        public string seatNo { get; set; }  = "";
        public string TktKindName { get; set; }  = "";
        public string TktPrice { get; set; }  = "";
        public List<ITB_O_0502R_tktDtl> tktDtlList { get; set; } = new List<ITB_O_0502R_tktDtl>();

        //出發站
        public string StartEndPoint
        {
            get
            {
                // Each part is used as is, so empty or null names still leave their separators;
                // with all four empty this is "/ → /".
                return begAreaName + "/" + begStnName + " → " + endAreaName + "/" + endStnName;
            }
        }


        //出發時間及日期
        public FormattedString StartPointInfo
        {
            get
            {
                // Both spans are bold and black. The first is the clock time from schTime at
                // 27×BasicFont, and the second is the fixed label plus two ideographic spaces
                // (U+3000) at 14×BasicFont. schTime must parse as yyyy/MM/dd HH:mm after every '-'
                // becomes '/', so yyyy-MM-dd HH:mm also works.
                return new FormattedString
                {
                    Spans = {
                        #region 标签2
                        new Span {
                        //出發時間
                            Text =this.schTime.Replace('-', '/').GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm"),
                            FontSize=BasicFont*27,
                            TextColor=Color.Black,
                            FontAttributes=FontAttributes.Bold
                        },
                        new Span {
                        //出發時間
                            Text ="出發\u3000\u3000",
                            FontSize=BasicFont*14,
                            TextColor=Color.Black,
                            FontAttributes=FontAttributes.Bold
                        },
                        #endregion
                    }
                };
            }
        }
        //出發時間及日期
        public string StartDate
        {
            get
            {
                // Uses the same parse as StartPointInfo but keeps only the yyyy/MM/dd date part.
                return this.schTime.Replace('-', '/').GetDateTime("yyyy/MM/dd HH:mm").ToString("yyyy/MM/dd");
            }
        }
        //出發時間及日期
        public string StartTime
        {
            get
            {
                // Gives the same HH:mm text as the first StartPointInfo span.
                return this.schTime.Replace('-', '/').GetDateTime("yyyy/MM/dd HH:mm").ToString("HH:mm");
            }
        }
        /// <summary>
        /// A StartEndPoint of up to 13 characters keeps 22×BasicFont. Longer text shrinks in
        /// proportion, so a 26-character route gets 22×13/26, which is 11×BasicFont.
        /// </summary>
        public double StartEndPointFontSize
        {
            get
            {
                if ((this.StartEndPoint ?? "").Length <= 13)
                {
                    return BasicFont * 22;
                }
                return BasicFont * 22 * 13 / (this.StartEndPoint ?? "").Length;
            }
        }

        public  FormattedString Subtotal
        {
            get
            {
                // The first span is the sum of every ticket's TktPrice read through GetInt,
                // followed by 元. The second groups kind names in first-seen order as name x count,
                // joins them with 、 and adds parentheses; kinds A, A, B give "(Ax2、Bx1)". The
                // joined text without parentheses sets the size: under 14 characters uses
                // 14×BasicFont, and longer text uses 14×14/length, so 28 characters give
                // 7×BasicFont. An empty list gives "0元 " and "()".
                return new FormattedString
                {
                    Spans = {
                        #region 标签1
                        new Span {
                            Text =$"{this.tktDtlList.Sum(sl => sl.TktPrice.GetInt())}元 ",
                            FontSize=BasicFont*18,
                            TextColor=Color.Black
                        },
                        #endregion
                        #region 标签2
                        new Span {
                            Text = $"({string.Join("、",this.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss=>$"{ss.Key}x{ss.Count()}"))})",
                            FontSize=string.Join("、",this.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss=>$"{ss.Key}x{ss.Count()}")).Length<14?BasicFont*14: BasicFont *14*14/string.Join("、",this.tktDtlList.Select(sl => sl.TktKindName).GroupBy(g => g).Select(ss=>$"{ss.Key}x{ss.Count()}")).Length,
                            TextColor=Color.Black
                        },
                        #endregion
                    }
                };
            }
        }

    }
}
