/*
 * Builds a full-size background layout from three stacked slice images: a top, a stretched middle
 * and a bottom. Both constructors fill a zero-spacing Grid and place each image in column 0 of
 * successive rows. The flag-taking constructor chooses between fixed heights scaled by
 * DataCentre.Instance.BasicSpace and auto/star rows, and it picks the bottom image. The
 * parameterless constructor uses the fixed heights with the main bottom image.
 */
using FFImageLoading.Forms;
using PRISALIN.Support;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public class Template_2_1_2_TicketOrderBackGround : Grid
    {
        /// <summary>
        /// Set only by the flag-taking constructor; it decides both the row sizing and the bottom
        /// image source.
        /// </summary>
        private bool _hasAllowance;
        public Template_2_1_2_TicketOrderBackGround(bool HasAllowance)
        {
            _hasAllowance = HasAllowance;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            RowSpacing = 0;
            ColumnSpacing = 0;
            // With the flag set, row heights are absolute multiples of BasicSpace, so a BasicSpace
            // of 4 gives rows of 104 and 376 units. Otherwise the outer rows size to their images
            // and the Star row takes whatever height remains.
            if (_hasAllowance)
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(DataCentre.Instance.BasicSpace*26,GridUnitType.Absolute) },
                    new RowDefinition{Height = new GridLength(DataCentre.Instance.BasicSpace*94,GridUnitType.Absolute) },
                };
            }
            else
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1,GridUnitType.Auto) },
                    new RowDefinition{Height = new GridLength(100,GridUnitType.Star) },
                    new RowDefinition{Height = new GridLength(1,GridUnitType.Auto) },
                };
            }

            // Children.Add(view, column, row) places each image; all three images sit in column 0.
            Children.Add(new CachedImage
            {
                Source = "bg_main_top",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            }, 0, 0);
            // Aspect.Fill stretches the middle slice to its row's size without keeping
            // proportions, so it never leaves gaps or crops.
            Children.Add(new Image
            {
                Source = "bg_main_middle",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill
            }, 0, 1);
            // The blue bottom variant is shown only when the allowance flag is true.
            Children.Add(new CachedImage
            {
                Source = _hasAllowance ? "bg_blue_bottom" : "bg_main_bottom",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            }, 0, 2);
        }

        /// <summary>
        /// Leaves _hasAllowance at its default of false, yet reuses the BasicSpace-scaled heights
        /// of the flagged layout while keeping the main bottom image.
        /// </summary>
        public Template_2_1_2_TicketOrderBackGround()
        {
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            RowSpacing = 0;
            ColumnSpacing = 0;
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{Height = new GridLength(DataCentre.Instance.BasicSpace*26,GridUnitType.Absolute) },
                new RowDefinition{Height = new GridLength(DataCentre.Instance.BasicSpace*94,GridUnitType.Absolute) },
            };

            Children.Add(new CachedImage
            {
                Source = "bg_main_top",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            }, 0, 0);
            Children.Add(new Image
            {
                Source = "bg_main_middle",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill
            }, 0, 1);
            Children.Add(new CachedImage
            {
                Source = "bg_main_bottom",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill
            }, 0, 2);
        }
    }
}
