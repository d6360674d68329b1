/*
 * Shows one of two stacked images as a checkbox that flips its Checked value when tapped. Both
 * CachedImage children are built by field initializers with the default icon names.
 * OnPropertyChanged keeps them in step: icon properties replace each image's Source, and Checked
 * switches which image is visible. Checked binds two-way, so a tap writes the new value back to a
 * bound source.
 */
using FFImageLoading.Forms;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public class ImageCheckBox : Grid
    {
        public ImageCheckBox()
        {
            this.Children.Add(imgDisable);
            // imgEnable is added second so it draws above imgDisable. Until Checked is first set,
            // only the on icon shows, matching the default of true.
            this.Children.Add(imgEnable);

            // The tap only flips Checked, and the visible image then changes through
            // OnPropertyChanged.
            this.GestureRecognizers.Add(new TapGestureRecognizer((arg) => {

                this.Checked = !this.Checked;
            }));
        }

        CachedImage imgDisable = new CachedImage()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFit,
            Source = "btn_small_radio_off",
            IsVisible = false
        };

        CachedImage imgEnable = new CachedImage()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFit,
            Source = "btn_small_radio_on"
        };

        /// <summary>
        /// Its default equals imgEnable's initial Source, and a change notice fires only when the
        /// value differs, so keeping or setting the default leaves the field's icon in place.
        /// </summary>
        public static BindableProperty EnableIconProperty = BindableProperty.Create("EnableIcon", typeof(string), typeof(ImageCheckBox), "btn_small_radio_on", BindingMode.TwoWay);
        public string EnableIcon
        {
            get { return (string)GetValue(EnableIconProperty); }
            set { SetValue(EnableIconProperty, value); }
        }

        public static BindableProperty DisableIconProperty = BindableProperty.Create("DisableIcon", typeof(string), typeof(ImageCheckBox), "btn_small_radio_off", BindingMode.TwoWay);
        public string DisableIcon
        {
            get { return (string)GetValue(DisableIconProperty); }
            set { SetValue(DisableIconProperty, value); }
        }

        /// <summary>
        /// The default of true matches the visibility already set on the two images, since no
        /// change notice is raised for a default value.
        /// </summary>
        public static BindableProperty CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(ImageCheckBox), true, BindingMode.TwoWay);
        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Exceptions from the base call or the image updates are caught and dropped, so they
            // never reach the code that set the property.
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == DisableIconProperty.PropertyName)
                {
                    this.imgDisable.Source = DisableIcon;
                }
                else if (propertyName == EnableIconProperty.PropertyName)
                {
                    this.imgEnable.Source = EnableIcon;
                }
                else if (propertyName == CheckedProperty.PropertyName)
                {
                    // Exactly one image is visible after this; for example, Checked false hides
                    // imgEnable and shows the off image beneath it.
                    this.imgEnable.IsVisible = Checked;
                    this.imgDisable.IsVisible = !Checked;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
