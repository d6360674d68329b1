/*
 * Builds the row template for a list: each cell is a five-row Grid showing an item's compName,
 * transDesc, a ticket icon with payRecNo, transDateTime with bonus points, and a silver divider.
 * Tapping anywhere on the grid runs TicketCommand from the binding context of the element named
 * "root", passing the tapped row's item. Sizes and fonts come from the application resources
 * "spaceSizeMedium" and "fontSizeSmall", and margins from the "ConvertPadding" converter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class View_5_3_3 : ContentView
    {
        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every cell gets its own
        /// Grid, labels and gesture recognizer; cells share only application resources and the
        /// "root" element.
        /// </summary>
        DataTemplate LoadDataTemplate() => 
            new DataTemplate(() =>
            {
                ViewCell cellObj = new ViewCell ();
                Grid gridObj = new Grid();

                var tapGestureRecognizer = new TapGestureRecognizer ();
                // The cell's BindingContext is the row item, so the command is looked up on the
                // context of the "root" element instead.
                tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.TicketCommand",
                                                                                                             source: FindByName ("root")));
                // The "." path binds the whole row item, so the command receives the tapped item
                // as its parameter.
                tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));

                gridObj.GestureRecognizers.Add (tapGestureRecognizer);

                // Rows 0, 1 and 3 take the "spaceSizeMedium" resource; the cast unboxes it, so the
                // resource must be stored as a double or building the cell throws.
                gridObj.RowDefinitions.Add (new RowDefinition () {
                    Height = (double)Application.Current.Resources ["spaceSizeMedium"],
                });
                gridObj.RowDefinitions.Add (new RowDefinition () {
                    Height = (double)Application.Current.Resources ["spaceSizeMedium"],
                });
                // Auto lets row 2 grow to fit the ticket icon.
                gridObj.RowDefinitions.Add (new RowDefinition () {
                    Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto"),
                });
                gridObj.RowDefinitions.Add (new RowDefinition () {
                    Height = (double)Application.Current.Resources ["spaceSizeMedium"],
                });
                // The string "1" converts to an absolute height of one unit, used as the thickness
                // of the divider in row 4.
                gridObj.RowDefinitions.Add (new RowDefinition () {
                    Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("1"),
                });


                Label viewNameLabelObj = new Label() {
                    FontSize = (double) Application.Current.Resources ["fontSizeSmall"],
                };
                // Row 0 shows the item's compName in gray, vertically centred.
                viewNameLabelObj.SetBinding (Label.TextProperty, 
                                                new Binding ("compName"));
                viewNameLabelObj.SetValue (Label.TextColorProperty, Color.Gray);
                viewNameLabelObj.SetValue (Grid.RowProperty, 0);
                viewNameLabelObj.SetValue (View.VerticalOptionsProperty, LayoutOptions.Center);

                gridObj.Children.Add (viewNameLabelObj);


                Label transDescLabelObj = new Label () {
                    FontSize = (double)Application.Current.Resources ["fontSizeSmall"],
                };
                // FormattedText is bound here, so transDesc is set through FormattedTextProperty
                // rather than plain Text.
                transDescLabelObj.SetBinding (Label.FormattedTextProperty, 
                    new Binding ("transDesc"));
                transDescLabelObj.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("Start"));

                gridObj.Children.Add (transDescLabelObj);
                // Grid.Row is an attached property read at layout, so setting it after the child
                // is added still places the label in row 1.
                transDescLabelObj.SetValue (Grid.RowProperty, 1);

                // The ticket icon and the record-number label both occupy row 2; the label's left
                // margin keeps its text clear of the icon.
                Image imgObj = new Image {
                    Source = (ImageSource)new ImageSourceConverter ().ConvertFromInvariantString ("icon_bus_ticket_no"),
                    HorizontalOptions = LayoutOptions.Start,
                };
                imgObj.SetValue (Grid.RowProperty, 2);
                gridObj.Children.Add (imgObj);


                Label transactionRecordNoLabelObj = new Label() {
                    FontSize = (double)Application.Current.Resources["fontSizeSmall"],
                };
                transactionRecordNoLabelObj.SetBinding (Label.TextProperty, new Binding ("payRecNo"));
                transactionRecordNoLabelObj.SetValue (Label.TextColorProperty, Color.Silver);
                transactionRecordNoLabelObj.SetValue (Label.HorizontalOptionsProperty, LayoutOptions.Start);
                transactionRecordNoLabelObj.SetValue (Grid.RowProperty, 2);
                // The margin is the ConvertPadding result for the page context's BasicSpace with
                // parameter "25 0 0 0", again reached through "root".
                transactionRecordNoLabelObj.SetBinding (View.MarginProperty, new Binding ("BindingContext.BasicSpace",
                                                       converter: (IValueConverter)Application.Current.Resources ["ConvertPadding"], converterParameter: "25 0 0 0", 
                                                       source: FindByName ("root")));

                gridObj.Children.Add (transactionRecordNoLabelObj);


                Label datetimeLabelObj = new Label() {
                    FontSize = (double)Application.Current.Resources ["fontSizeSmall"],
                };
                datetimeLabelObj.SetBinding (Label.TextProperty, new Binding ("transDateTime"));
                datetimeLabelObj.SetValue (Label.TextColorProperty, Color.Silver);
                datetimeLabelObj.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("Start"));
                datetimeLabelObj.SetValue (Grid.RowProperty, 3);

                gridObj.Children.Add (datetimeLabelObj);

                // Row 3 holds three views: the date label, this label and the right-aligned points
                // stack.
                Label totalBonusPointsLabelObj = new Label() {
                    FontSize = (double)Application.Current.Resources ["fontSizeSmall"],
                    FormattedText = "",
                };
                // This binding has no source, so BasicSpace is read from the row item itself,
                // converted with parameter "160 0 0 0".
                totalBonusPointsLabelObj.SetBinding (Label.MarginProperty,
                                                     new Binding ("BasicSpace",
                                                     converter: (IValueConverter)Application.Current.Resources ["ConvertPadding"],
                                                     converterParameter: "160 0 0 0"));
                totalBonusPointsLabelObj.SetValue (Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("Start"));
                totalBonusPointsLabelObj.SetValue (Label.HorizontalOptionsProperty, LayoutOptions.Start);
                totalBonusPointsLabelObj.SetValue (Grid.RowProperty, 3);

                gridObj.Children.Add (totalBonusPointsLabelObj);

                // End alignment places the sales-points icon and bonusPoint text at the right edge
                // of row 3, beside the date.
                StackLayout stackObj = new StackLayout() {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                };
                Image salesImgObj = new Image {
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("icon_sales_points"),
                };
                stackObj.Children.Add(salesImgObj);

                Label bonusPointLabelObj = new Label () {
                    FontSize = (double)Application.Current.Resources ["fontSizeSmall"],
                };
                bonusPointLabelObj.SetBinding (Label.TextProperty, new Binding ("bonusPoint"));
                stackObj.Children.Add (bonusPointLabelObj);

                gridObj.Children.Add (stackObj);
                stackObj.SetValue (Grid.RowProperty, 3);


                // The divider is an empty label whose silver background fills the one-unit height
                // of row 4.
                Label disLineObj = new Label() {
                    BackgroundColor = Color.Silver,
                    HorizontalOptions = LayoutOptions.Fill,
                };
                disLineObj.SetValue (Grid.RowProperty, 4);  

                gridObj.Children.Add (disLineObj);

                // The grid becomes the cell's only view, and a new cell is returned on each
                // factory call.
                cellObj.View = gridObj;

                return cellObj;
            });
    }
}
