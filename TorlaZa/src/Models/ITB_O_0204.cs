using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 客運業者介紹
    /// </summary>
    public class ITB_O_0204 : RequestBase
    {
        public string id { get; set; } = "";
    }

    public class ITB_O_0204R : ITB_O_0000R
    {
        public string name { get; set; } = "";
        public string logo { get; set; } = "";
        public string picture { get; set; } = "";
        public string tel { get; set; } = "";
        public string website { get; set; } = "";
        //業者介紹
        public List<ITB_O_0204R_Data> contentList { get; set; } = new List<ITB_O_0204R_Data>();
        //票價資訊
        public List<ITB_O_0204R_Data> fareList { get; set; } = new List<ITB_O_0204R_Data>();
    }

    /// <summary>
    /// Same shape as ITB_O_0804R_Info. imageWidth and imageHeight let the view keep the image's
    /// aspect ratio.
    /// </summary>
    public class ITB_O_0204R_Data : BaseBindableClass
    {
        public string title { get; set; } = "";
        public string content { get; set; } = "";
        public string image { get; set; } = "";
        public int imageWidth { get; set; }
        public int imageHeight { get; set; }
    }
}
