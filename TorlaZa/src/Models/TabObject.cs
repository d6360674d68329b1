/*
 * Bindable tab model implementing ITabBase. Every display property notifies through SetProperty,
 * while Index and Data are plain properties. Its Activate and Deactivate do nothing, so any
 * selected look has to come from setting IsSelected, the colors or Opacity directly.
 */
using TorlaZa.ViewModels;
using Xamarin.Forms;

namespace TorlaZa.Models {
    public class TabObject : BaseBindableClass, ITabBase<TabObject> {
        private string _ID = "";
        private string _title = "";
        /// <summary>
        /// StatusVisible starts true, the title starts gray and the background starts transparent.
        /// </summary>
        private bool _StatusVisible = true;
        private string _Description = "";
        private string _Config = "";
        private string _BlockText = "";
        private Color _titleColor = Color.Gray;
        private Color _BackgroundColor = Color.Transparent;
        private string _Image = "";
        /// <summary>
        /// Opacity starts at 0 until it is assigned.
        /// </summary>
        private double _Opacity;
        private bool _IsSelected;

        public string ID {
            get => _ID;
            set => SetProperty(ref _ID, value);
        }
        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool StatusVisible {
            get => _StatusVisible;
            set => SetProperty(ref _StatusVisible, value);
        }

        public string Description {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        public string Config {
            get => _Config;
            set => SetProperty(ref _Config, value);
        }

        public string BlockText {
            get => _BlockText;
            set => SetProperty(ref _BlockText, value);
        }

        public Color TitleColor {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        public Color BackgroundColor {
            get => _BackgroundColor;
            set => SetProperty(ref _BackgroundColor, value);
        }

        public string Image {
            get => _Image;
            set => SetProperty(ref _Image, value);
        }

        public double Opacity {
            get => _Opacity;
            set => SetProperty(ref _Opacity, value);
        }

        public bool IsSelected {
            get => _IsSelected;
            set => SetProperty(ref _IsSelected, value);
        }

        /// <summary>
        /// Index and Data do not notify, so changing them after binding does not update the view.
        /// </summary>
        public int Index { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// Does nothing, unlike ProductDetailObject.Activate; there is no shared active tab.
        /// </summary>
        public void Activate() {
        }

        public void Deactivate() {
        }
    }
}
