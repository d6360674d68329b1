/*
 * Lays out a back button and a centred title label in code. Title, TitleColor and ShowBack reach
 * the label and the button through bindings or UpdateTitle, and a tap on the button is routed
 * through Back.
 */
using System.Windows.Input;
using TorlaZa.ViewModels;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    /// <summary>
    /// The title bar every page draws in its titleBarHeight row: a back button and the title.
    /// Without a Title it shows the view model's Title; without a BackCommand the back button runs
    /// the view model's BackCommand.
    /// </summary>
    public class NavigationBar : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar), null,
                propertyChanged: (b, o, n) => ((NavigationBar)b).UpdateTitle());

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty TitleColorProperty =
            BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(NavigationBar), Color.Black);

        public Color TitleColor
        {
            get { return (Color)GetValue(TitleColorProperty); }
            set { SetValue(TitleColorProperty, value); }
        }

        public static readonly BindableProperty ShowBackProperty =
            BindableProperty.Create(nameof(ShowBack), typeof(bool), typeof(NavigationBar), true);

        public bool ShowBack
        {
            get { return (bool)GetValue(ShowBackProperty); }
            set { SetValue(ShowBackProperty, value); }
        }

        public static readonly BindableProperty BackCommandProperty =
            BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(NavigationBar), null);

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        private readonly Label lblTitle;

        public NavigationBar()
        {
            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Columns are 1*, 5* and 1*, so on a 350-wide bar the title gets 250 and each side 50.
            // The empty right column keeps the title centred across the whole bar.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            lblTitle = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold
            };
            // A dynamic resource, so the size follows later changes to fontSizeMedium in the
            // resources.
            lblTitle.SetDynamicResource(Label.FontSizeProperty, "fontSizeMedium");
            lblTitle.SetBinding(Label.TextColorProperty, new Binding(nameof(TitleColor), source: this));
            grid.Children.Add(lblTitle, 1, 0);

            var btnBack = new Button
            {
                ImageSource = "icon_header_back",
                BackgroundColor = Color.Transparent,
                Padding = 0
            };
            // Bound with this control as the source rather than the BindingContext, so ShowBack
            // works while the page's view model stays the binding context.
            btnBack.SetBinding(IsVisibleProperty, new Binding(nameof(ShowBack), source: this));
            btnBack.Clicked += (s, e) => Back();
            grid.Children.Add(btnBack, 0, 0);

            Content = grid;
            // Needed because the default null Title raises no propertyChanged, so without this
            // call the label would never get its binding to the view model's Title.
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            if (Title != null)
                lblTitle.Text = Title;
            else
                lblTitle.SetBinding(Label.TextProperty, nameof(Page_Base_ViewModel.Title));
        }

        private void Back()
        {
            // An explicit BackCommand takes precedence over the view model's. A command whose
            // CanExecute is false makes the tap do nothing rather than pop the page.
            var command = BackCommand ?? (BindingContext as Page_Base_ViewModel)?.BackCommand;
            if (command != null)
            {
                if (command.CanExecute(null))
                    command.Execute(null);
            }
            else
            {
                // Reached only when neither command exists, and pops this view's own navigation
                // stack.
                Navigation.PopAsync();
            }
        }
    }
}
