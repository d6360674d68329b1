using System;

namespace Toolbox.Interface {
    /// <summary>
    /// An event handed to the device calendar.
    /// </summary>
    public class CalendarEventModel {
        public string Title { get; set; } = "";
        public string Description { get; set; } = "";
        public string WhereWhen { get; set; } = "";
        public DateTime ExpireDate { get; set; }

        /// <summary>
        /// True for a whole-day reminder.
        /// </summary>
        public bool IsDay { get; set; }
    }
}
