/*
 * Map point kinds; Description holds an icon name (empty for None) and Code holds a hex color
 * string.
 */
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels {
    public enum MapPointTypeEnum {
        [Description("")]
        [Code("#ff0000")]
        None = 0,

        [Description("icon_location_start_select")]
        [Code("#3F95F0")]
        StartingPoint = 1,

        [Description("icon_location_finish_select")]
        [Code("#FF0000")]
        Destination = 2
    }
}
