using System.Collections.Generic;
using Newtonsoft.Json;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    /// <summary>
    /// 活動內容, id comes from ITB_O_0201R_Category.
    /// </summary>
    public class ITB_O_0202 : RequestBase
    {
        public string id { get; set; } = "";
    }

    public class ITB_O_0202R : ITB_O_0000R
    {
        public string title { get; set; } = "";
        public string content { get; set; } = "";
        public string image { get; set; } = "";
        public List<ITB_O_0202R_Bus> busList { get; set; } = new List<ITB_O_0202R_Bus>();
    }

    /// <summary>
    /// Operator taking part in the activity. Picked marks the operator whose routes are shown and
    /// goes through SetProperty so the tile's marker follows it.
    /// </summary>
    public class ITB_O_0202R_Bus : BaseBindableClass
    {
        public string name { get; set; } = "";
        public string logo { get; set; } = "";
        public List<ITB_O_0202R_Route> routeList { get; set; } = new List<ITB_O_0202R_Route>();

        private bool _Picked = false;
        [JsonIgnore]
        public bool Picked
        {
            get { return _Picked; }
            set { SetProperty(ref _Picked, value); }
        }
    }

    /// <summary>
    /// Same pattern as ITB_O_0309R: the raw "Area&amp;Station" value lives in _begName/_endName and
    /// is handed to the route search, while begName/endName read back only the station part.
    /// </summary>
    public class ITB_O_0202R_Route : BaseBindableClass
    {
        public string _begName { get; set; } = "";
        public string begName
        {
            get { return StationName(_begName); }
            set { this._begName = value; }
        }
        public string _endName { get; set; } = "";
        public string endName
        {
            get { return StationName(_endName); }
            set { this._endName = value; }
        }

        /// <summary>
        /// Up to 5 characters keep 14 × BasicFont; longer names shrink by 5/length to stay on one
        /// line of the tile.
        /// </summary>
        [JsonIgnore]
        public double BegNameFontSize => NameFontSize(begName);
        [JsonIgnore]
        public double EndNameFontSize => NameFontSize(endName);

        private static string StationName(string raw)
        {
            var index = raw.IndexOf('&');
            return index < 0 ? raw : raw.Substring(index + 1);
        }

        private double NameFontSize(string name)
        {
            if (name.Length <= 5)
            {
                return BasicFont * 14;
            }
            return BasicFont * 14 * 5 / name.Length;
        }
    }
}
