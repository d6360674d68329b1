using System;
using Xamarin.Forms;

namespace Toolbox.Controls {
    /// <summary>
    /// Button whose native padding the renderer removes, with a long-press event.
    /// </summary>
    public class ExtButton : Button {
        public event EventHandler LongPressed;

        /// <summary>
        /// Called by the platform renderer on a long press.
        /// </summary>
        public void OnLongPress() {
            LongPressed?.Invoke(this, EventArgs.Empty);
        }
    }
}
