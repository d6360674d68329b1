using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// Station lists. With endStnName the origins that serve it come back, with begStnName the
    /// destinations. Names are sent with '&amp;' and '/' stripped.
    /// </summary>
    public class ITB_O_0302 : RequestBase
    {
        public string begStnName { get; set; } = "";
        public string endStnName { get; set; } = "";
        public string typeId { get; set; } = "";
    }

    /// <summary>
    /// Entries read "Area&amp;Station".
    /// </summary>
    public class ITB_O_0302R : ITB_O_0000R
    {
        public List<string> begList { get; set; } = new List<string>();
        public List<string> endList { get; set; } = new List<string>();
    }
}
