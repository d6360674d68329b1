/*
 * Floor detail request and reply: the request sends one floor id, and the reply returns a title
 * plus a list of blocks pairing text with an image.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 樓層詳細內容, id comes from ITB_O_0205R_Data.
    /// </summary>
    public class ITB_O_0206 : RequestBase
    {
        /// <summary>
        /// Empty until set; it takes an id from ITB_O_0205R_Data.
        /// </summary>
        public string id { get; set; } = "";
    }

    public class ITB_O_0206R : ITB_O_0000R
    {
        public string title { get; set; } = "";
        public List<ITB_O_0206R_Data> contentList { get; set; } = new List<ITB_O_0206R_Data>();
    }

    public class ITB_O_0206R_Data : BaseBindableClass
    {
        public string image { get; set; } = "";
        /// <summary>
        /// imageWidth and imageHeight give the image's size; both stay 0 when not set.
        /// </summary>
        public int imageWidth { get; set; }
        public int imageHeight { get; set; }
        public string content { get; set; } = "";
    }
}
