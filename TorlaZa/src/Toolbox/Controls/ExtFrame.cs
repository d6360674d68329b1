using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Frame used for the card layouts.
    /// </summary>
    public class ExtFrame : Frame {
    }
}
