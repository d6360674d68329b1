using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 首頁活動分類
    /// </summary>
    public class ITB_O_0201 : RequestBase
    {
    }

    public class ITB_O_0201R : ITB_O_0000R
    {
        public List<ITB_O_0201R_CategoryDetail> categoryList { get; set; } = new List<ITB_O_0201R_CategoryDetail>();
    }

    /// <summary>
    /// One group of activities shown as a strip on the home page. The strip binds BasicSpace on
    /// the group and on each item, hence BaseBindableClass.
    /// </summary>
    public class ITB_O_0201R_CategoryDetail : BaseBindableClass
    {
        public string name { get; set; } = "";
        public List<ITB_O_0201R_Category> list { get; set; } = new List<ITB_O_0201R_Category>();
    }

    /// <summary>
    /// One activity. id is the key sent with ITB_O_0202.
    /// </summary>
    public class ITB_O_0201R_Category : BaseBindableClass
    {
        public string id { get; set; } = "";
        public string name { get; set; } = "";
        public string image { get; set; } = "";
    }
}
