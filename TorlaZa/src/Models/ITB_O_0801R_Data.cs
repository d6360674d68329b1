/*
 * Bindable list entry with id, name, icon and color strings, plus a size whose setter goes through
 * SetProperty.
 */
using TorlaZa.ViewModels;
using Xamarin.Forms;

namespace TorlaZa.Models
{
    public class ITB_O_0801R_Data : BaseBindableClass
    {
        public string id { get; set; } = "";

        public string name { get; set; } = "";

        public string icon { get; set; } = "";

        public string color { get; set; } = "";

        /// <summary>
        /// Application.Current must be set, and its fontSizeMedium resource must hold a double,
        /// whenever an instance is built.
        /// </summary>
        private double _size = (double)Application.Current.Resources["fontSizeMedium"];
        public double size
        {
            get => _size;
            set => SetProperty(ref _size, value);
        }
    }
}
