/*
 * Builds in code the list cell for an activity group: a black name label above a horizontally
 * scrolling row of activity items. The bindings read "name", "list" and "BasicSpace" from the
 * cell's binding context. Sizes and margins are scaled through converters, which are looked up in
 * the page's resources first and then in the application's.
 */
using Prism.Navigation;
using TorlaZa.Models;
using Toolbox.Controls;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_1_1_1 : PageBase
    {
        private ViewCell LoadActivityCell()
        {
            var cell = new ViewCell();

            var container = new StackLayout();
            container.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);

            var nameLabel = new Label();
            // The resource must hold a boxed double, or the cast throws.
            nameLabel.FontSize = (double)FindTemplateResource("fontSizeMedium");
            nameLabel.SetBinding(Label.TextProperty, new Binding("name"));
            nameLabel.SetValue(Label.TextColorProperty, Color.Black);
            // The margin follows BasicSpace through the ConvertPadding converter, with "20 0 0 0"
            // passed as its parameter.
            nameLabel.SetBinding(View.MarginProperty, new Binding("BasicSpace",
                converter: (IValueConverter)FindTemplateResource("ConvertPadding"),
                converterParameter: "20 0 0 0"));
            container.Children.Add(nameLabel);

            var scroller = new ScrollView();
            scroller.SetValue(ScrollView.OrientationProperty, ScrollOrientation.Horizontal);

            // The ScrollView wrapper lets this row grow wider than the cell. Its items come from
            // "list" and are shown with the template from LoadDataTemplate.
            var activityList = new ExtStackLayout();
            activityList.StyleId = "cfaActivityList";
            activityList.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            activityList.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace",
                converter: (IValueConverter)FindTemplateResource("ConvertSize"),
                converterParameter: "192"));
            activityList.SetBinding(ExtStackLayout.ItemsSourceProperty, new Binding("list"));
            activityList.SetValue(ExtStackLayout.ItemTemplateProperty, LoadDataTemplate());

            scroller.Content = activityList;
            container.Children.Add(scroller);
            cell.View = container;
            return cell;
        }

        /// <summary>
        /// Page resources take precedence. If neither dictionary has the key, the application
        /// indexer throws.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
