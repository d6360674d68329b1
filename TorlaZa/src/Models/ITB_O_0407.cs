/*
 * Defines a request with no fields. Its response lists title and content items, each with an
 * expand flag for display.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0407 : RequestBase
    {
    }

    public class ITB_O_0407R : ITB_O_0000R
    {
        public List<ITB_O_0407R_Data> list { get; set; } = new List<ITB_O_0407R_Data>();
    }

    public class ITB_O_0407R_Data : BaseBindableClass
    {
        public string title { get; set; } = "";
        public string content { get; set; } = "";
        /// <summary>
        /// Only IsExpand goes through SetProperty. title and content are plain auto-properties.
        /// </summary>
        bool _IsExpand;
        public bool IsExpand
        {
            get
            {
                return _IsExpand;
            }
            set
            {
                SetProperty(ref _IsExpand, value);
            }
        }
    }
}
