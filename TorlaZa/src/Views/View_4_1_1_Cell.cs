/*
 * Builds a fixed-size, transparent grid cell that shows an image above a centred label. Name and
 * Icon are bindable strings. OnPropertyChanged copies their values into the label and the image on
 * the main thread. Names longer than four characters shrink the label's font. All sizes are read
 * from the application's resource dictionary, so those keys must exist and hold doubles.
 */
using System;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace TorlaZa.Views
{
    public class View_4_1_1_Cell : Grid
    {
        /// <summary>
        /// Two-way bindable backing for Name; a change reaches OnPropertyChanged, which copies the
        /// value into lblName.
        /// </summary>
        public static BindableProperty NameProperty = BindableProperty.Create(propertyName: "Name", returnType: typeof(string), declaringType: typeof(View_2_1_2_FilterCell), defaultValue: default(string), defaultBindingMode: BindingMode.TwoWay);
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        /// <summary>
        /// Bindable backing for Icon; OnPropertyChanged assigns the string to imgIcon.Source
        /// through the implicit string-to-ImageSource conversion.
        /// </summary>
        public static BindableProperty IconProperty = BindableProperty.Create(propertyName: "Icon", returnType: typeof(string), declaringType: typeof(View_2_1_2_FilterCell), defaultValue: default(string), defaultBindingMode: BindingMode.TwoWay);
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        Image imgIcon;
        Label lblName;
        public View_4_1_1_Cell()
        {
            #region component initialize
            // These resource lookups cast to double and sit outside the try block, so a missing
            // key or a non-double value throws from the constructor.
            imgIcon = new Image
            {
                HeightRequest = (double)Application.Current.Resources["spaceSizeMediumX3"],
                WidthRequest = (double)Application.Current.Resources["spaceSizeMediumX3"],
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };

            lblName = new Label
            {
                FontSize = (double)Application.Current.Resources["fontSizeMicro"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,

                Text = ""
            };
            #endregion
            try
            {
                #region content setting
                // Star heights split the cell's height 5:2; for example, a height of 70 gives 50
                // to the icon row and 20 to the label row.
                RowDefinitions = new RowDefinitionCollection
                { 
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                };
                BackgroundColor = Color.Transparent;
                HeightRequest = (double)Application.Current.Resources["spaceSizeMicroX7"];
                WidthRequest = (double)Application.Current.Resources["spaceSizeMicroX6"];
                RowSpacing = 0;
                ColumnSpacing = 0;

                Children.Add(imgIcon, 0, 0);
                Children.Add(lblName, 0, 1);
                #endregion
            }
            catch (Exception)
            {
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            try
            {
                // The whole handler, including the base call, is queued to the main thread, so the
                // image and label update after this method returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    base.OnPropertyChanged(propertyName);
                    if (propertyName == NameProperty.PropertyName)
                    {
                        lblName.Text = Name;
                        // Scales the label's current font size by 4/length; for example, size 10
                        // with an 8-character name gives 10*4/8 = 5.
                        if (Name != null && Name.Length > 4)
                            lblName.FontSize = lblName.FontSize * 4 / Name.Length;                            
                    }
                    else if (propertyName == IconProperty.PropertyName)
                    {
                        imgIcon.Source = Icon;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
