/*
 * Models a selectable product option shown as a tab; ITabBase<T> defines the title, the title
 * color and the Activate/Deactivate contract. Activate first deactivates the option recorded in
 * the static ActiveProductOptionObject, then styles this option as chosen and records it there. As
 * a result, among options selected this way, only one looks chosen at a time. Equal decides
 * whether two options are the same choice, using Serial plus fields that depend on Type.
 */
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.Models {
    public interface ITabBase<T> {
        string Title { get; set; }

        Color TitleColor { get; set; }

        void Activate();

        void Deactivate();
    }

    public class ProductDetailObject : BaseBindableClass, ITabBase<ProductDetailObject> {

        /// <summary>
        /// Shared by every instance and null until the first Activate. It keeps pointing at the
        /// last activated option even if that option is later deactivated directly.
        /// </summary>
        public static ProductDetailObject ActiveProductOptionObject;

        public string Serial { get; set; } = "";

        public int ItemLimit { get; set; }

        public string CompanyName { get; set; } = "";
        public string CompanyLogo { get; set; } = "";

        public string Type { get; set; } = "";
        public string Image { get; set; } = "";

        public string Style { get; set; } = "";
        public string Size { get; set; } = "";

        public string PickupLocation { get; set; } = "";
        public string ReturnLocation { get; set; } = "";

        /// <summary>
        /// Inventory and BuyCount are kept as strings and start at "0".
        /// </summary>
        public string Inventory { get; set; } = "0";

        public string BuyCount { get; set; } = "0";

        public string DetailId { get; set; } = "";

        private string _title = "";

        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private Color _titleColor = Color.Black;

        public Color TitleColor {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }

        private Color _borderColor = Color.Black;

        public Color BorderColor {
            get => _borderColor;
            set => SetProperty(ref _borderColor, value);
        }

        private FontAttributes _fontAttribu;

        public FontAttributes FontAttribu {
            get => _fontAttribu;
            set => SetProperty(ref _fontAttribu, value);
        }


        /// <summary>
        /// Starts at 1, between the 0.5 that Deactivate sets and the 1.5 that Activate sets, so an
        /// untouched option has its own look.
        /// </summary>
        private double _borderWidth = 1;

        public double BorderWidth {
            get => _borderWidth;
            set => SetProperty(ref _borderWidth, value);
        }

        private bool _chooseVisible;

        public bool ChooseVisible {
            get => _chooseVisible;
            set => SetProperty(ref _chooseVisible, value);
        }

        /// <summary>
        /// Activating the option that is already active deactivates it and then restyles it, so it
        /// ends up chosen; TitleColor is left as it is.
        /// </summary>
        public void Activate() {
            if (ActiveProductOptionObject != null) {
                ActiveProductOptionObject.Deactivate();
            }

            ActiveProductOptionObject = this;

            FontAttribu = FontAttributes.Bold;

            BorderWidth = 1.5;
            BorderColor = Color.FromHex("#8AF3C1");

            ChooseVisible = true;
        }

        public void Deactivate() {
            FontAttribu = FontAttributes.None;

            BorderWidth = 0.5;
            BorderColor = Color.Black;

            ChooseVisible = false;
        }

        /// <summary>
        /// obj must not be null, and the Serials must match. The test then depends on this.Type: 1
        /// compares Style and Size, 2 or 3 compare Style only, 4 compares both locations, and any
        /// other type compares nothing. A separate check also counts a match when obj.Type is 1 and
        /// Style and Size match. Example: this.Type "2" and obj.Type "1", with the same Serial and
        /// Style but a different Size, gives true.
        /// </summary>
        public bool Equal(ProductDetailObject obj) {
            bool isEqual = false;
            if (obj.Serial == this.Serial) {
                if (obj.Type.GetInt() == 1 && obj.Style == this.Style && obj.Size == this.Size) {
                    isEqual = true;
                }

                switch (this.Type.GetInt()) {
                    case 1:
                        if (obj.Style == this.Style && obj.Size == this.Size) {
                            isEqual = true;
                        }

                        break;
                    case 2:
                    case 3:
                        if (obj.Style == this.Style) {
                            isEqual = true;
                        }

                        break;
                    case 4:
                        if (obj.PickupLocation == this.PickupLocation && obj.ReturnLocation == this.ReturnLocation) {
                            isEqual = true;
                        }

                        break;
                }
            }

            return isEqual;
        }
    }
}
