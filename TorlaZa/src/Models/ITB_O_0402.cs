/*
 * Defines a station lookup. The request sends coordinates as strings, station names and a typeId
 * defaulting to "001". Each result gives area, station name, coordinates and distance as strings.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0402 : RequestBase
    {
        public string longitude { get; set; } = "";
        public string latitude { get; set; } = "";
        public string begStnName { get; set; } = "";
        public string endStnName { get; set; } = "";
        public string typeId { get; set; } = "001";
    }

    public class ITB_O_0402R : ITB_O_0000R
    {
        public List<ITB_O_0402R_Data> list { get; set; } = new List<ITB_O_0402R_Data>();
    }

    /// <summary>
    /// It derives from BindableBase, but its properties are plain, so setting them raises no
    /// PropertyChanged.
    /// </summary>
    public class ITB_O_0402R_Data : BindableBase
    {
        public string areaName { get; set; } = "";
        public string stnName { get; set; } = "";
        public string longitude { get; set; } = "";
        public string latitude { get; set; } = "";
        public string distance { get; set; } = "";
    }
}
