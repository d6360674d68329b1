/*
 * Defines a paged request for a member, with page index, time window and ticket status. Its
 * response holds a list of ITB_O_0502R_Data.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0502 : ITB_O_0000
    {
        /// <summary>
        /// Forwards to the base property, so unlike the overrides in ITB_O_0306 to ITB_O_0314 it
        /// keeps the base's storage.
        /// </summary>
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        /// <summary>
        /// Paging starts at "1", held as a string.
        /// </summary>
        public string pageIndex { get; set; } = "1";
        public string searchTimeS { get; set; } = "";
        public string searchTimeE { get; set; } = "";
        public string tktStatus { get; set; } = "";
    }

    public class ITB_O_0502R : ITB_O_0000R
    {
        public List<ITB_O_0502R_Data> list { get; set; } = new List<ITB_O_0502R_Data>();
    }
}
