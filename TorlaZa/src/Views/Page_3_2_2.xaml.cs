/*
 * Code-behind for a shopping-cart page: it builds the list templates in code and turns taps on
 * cart lines into server calls or view-model commands. The plus and minus handlers send the new
 * quantity to Request0806 and copy it onto the line only when the reply's result is "0". Both then
 * rebuild the view model's subtotal rows, total amount and total points from every tab's company
 * data. Option_Tapped swaps a line's variant through the same request. The description button and
 * editor move the scroll view up and back down. Every handler discards any exception it hits, with
 * no feedback.
 */
using PRISALIN.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_2_2 : PageBase
    {
        public Page_3_2_2()
        {
            // An exception from InitializeComponent or any template setup is discarded, so the
            // page can still appear with some lists lacking a template.
            try
            {
                InitializeComponent();
                // The store tabs, the cart lines, the subtotal rows and the suggested products are
                // built in code.
                var parentValues = new object[] { this };
                lstTabs.ItemTemplate = new DataTemplate(new TabTemplateLoader { parentValues = parentValues, root = this }.LoadDataTemplate);
                lstDetail.ItemTemplate = new DataTemplate(CreateItemCell);
                // The subtotal list mixes two row kinds, so it gets a selector with one template
                // for company header rows and one for product rows.
                lstSubtotal.ItemTemplate = new SubTotalTemplateSelector
                {
                    SubtotalCompanyTemplate = new DataTemplate(new SubtotalCompanyTemplateLoader { parentValues = parentValues }.LoadDataTemplate),
                    SubtotalDetailTemplate = CreateProductItemTemplate()
                };
                lstProductTabs.ItemTemplate = new DataTemplate(new ProductTabTemplateLoader { parentValues = parentValues, root = this }.LoadDataTemplate);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises a cart line's quantity by one, up to a cap, then recomputes every total. The
        /// request is sent even when the quantity is already at the cap, and the totals are rebuilt
        /// whether or not the server accepts the change.
        /// </summary>
        private async void CountBar_PlusEvent(object sender, EventArgs e)
        {
            try
            {
                View sdr = sender as View;
                if (sdr != null)
                {
                    object bdy = sdr.BindingContext;
                    ITB_O_0805R_Detail data = bdy as ITB_O_0805R_Detail;
                    if (data != null)
                    {
                        bdy = this.BindingContext;
                        Page_3_2_2_ViewModel vm = bdy as Page_3_2_2_ViewModel;
                        if (vm != null)
                        {
                            // For type "9" the cap is the smaller of inventory and size read as an
                            // integer; for any other type it is inventory alone. Example:
                            // inventory 5, size "3", type "9" gives a cap of 3, so a line at 3 is
                            // sent as 3 again.
                            int maxQty = data.type == "9" ? Math.Min(data.inventory, data.size.GetInt()) : data.inventory;

                            int currentQty = data.qty;
                            if (currentQty < maxQty)
                            {
                                currentQty++;
                            }
                            // The request carries the line's cart, company, product, detail id,
                            // type and pickup and return times, with the new quantity as a string.
                            ITB_O_0806R reponse = await ApiCentre.Instance.Request0806(new ITB_O_0806()
                            {
                                shopCartId = data.shopCartId,
                                compId = data.CompID,
                                productId = data.product_id,
                                qty = currentQty.ToString(),
                                detailId = data.id,
                                type = data.type,
                                pickupTime = data.pickup_time,
                                returnTime = data.return_time,
                            });
                            // Only result "0" counts as success. Otherwise the quantity stays as
                            // it was and the reply is shown as a toast.
                            if (reponse.result == "0")
                            {
                                data.qty = currentQty;
                            }
                            else
                            {
                                DataCentre.Instance.ToastMessage(reponse);
                            }
                            // Points are the sum over every tab's company and every line of
                            // ViewPoint times quantity. Each tab's Data is cast to
                            // ITB_O_0805R_Company.
                            int point = vm.Tabs.Select(s => s.Data as ITB_O_0805R_Company).Sum(s => s.detail.Sum(ss => ss.ViewPoint.GetInt() * ss.qty));
                            List<Page_3_2_2_ViewModel.SubTotalData> totalAmount = new List<Page_3_2_2_ViewModel.SubTotalData>();
                            // Builds the flat list the subtotal selector shows: a header row per
                            // company, then one row per line, then a shipping row if needed.
                            foreach (ITB_O_0805R_Company item in vm.Tabs.Select(s => s.Data as ITB_O_0805R_Company))
                            {
                                totalAmount.Add(new Page_3_2_2_ViewModel.SubTotalData()
                                {
                                    CompanyName = item.name,
                                    DeliverFreeColor = item.detail.Sum(s => s.ViewPrice.GetInt() * s.qty) >= item.free_shipping ? Color.Red : Color.Silver,
                                });
                                // Each line row is labelled as title with the style in
                                // parentheses, and priced at unit price times quantity.
                                totalAmount.AddRange(item.detail.Select(s => new Page_3_2_2_ViewModel.SubTotalData()
                                {
                                    ProductName = $"{s.product_title}({s.style})",
                                    Price = (s.ViewPrice.GetInt() * s.qty).ToString(),
                                }));
                                // Under the free-shipping threshold the company's shipping_fee is
                                // added as an extra priced row. Because of this, the grand total
                                // below already includes shipping.
                                if (item.detail.Sum(s => s.ViewPrice.GetInt() * s.qty) < item.free_shipping)
                                {
                                    totalAmount.Add(new Page_3_2_2_ViewModel.SubTotalData()
                                    {
                                        ProductName = $"運費",
                                        Price = item.shipping_fee.ToString(),
                                    });
                                }
                            }
                            // The whole collection is replaced rather than edited in place, so the
                            // bound list gets a new ObservableCollection on each change.
                            vm.SubtotalList = totalAmount.ToObservableCollection();
                            // The total amount is the sum of Price over all rows in the list just
                            // built: line rows plus any shipping rows.
                            vm.TotalAmount = totalAmount.Sum(s => s.Price.GetInt()).ToString();
                            // With zero points, TotalPoint is set to an empty string instead of
                            // "0".
                            vm.TotalPoint = point > 0 ? point.ToString() : "";
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// Mirror of the plus handler: it lowers the quantity by one but never below 1, sends it
        /// through the same request, and rebuilds the same totals.
        /// </summary>
        private async void CountBar_MinusEvent(object sender, EventArgs e)
        {
            try
            {
                View sdr = sender as View;
                if (sdr != null)
                {
                    object bdy = sdr.BindingContext;
                    ITB_O_0805R_Detail data = bdy as ITB_O_0805R_Detail;
                    if (data != null)
                    {
                        bdy = this.BindingContext;
                        Page_3_2_2_ViewModel vm = bdy as Page_3_2_2_ViewModel;
                        if (vm != null)
                        {
                            int currentQty = data.qty;
                            // A line at quantity 1 is sent as 1 again rather than reduced.
                            // Removing a line goes through Delete_Tapped instead.
                            if (currentQty > 1)
                            {
                                currentQty--;
                            }
                            ITB_O_0806R reponse = await ApiCentre.Instance.Request0806(new ITB_O_0806()
                            {
                                shopCartId = data.shopCartId,
                                compId = data.CompID,
                                productId = data.product_id,
                                qty = currentQty.ToString(),
                                detailId = data.id,
                                type = data.type,
                                pickupTime = data.pickup_time,
                                returnTime = data.return_time,
                            });
                            if (reponse.result == "0")
                            {
                                data.qty = currentQty;
                            }
                            else
                            {
                                DataCentre.Instance.ToastMessage(reponse);
                            }
                            int point = vm.Tabs.Select(s => s.Data as ITB_O_0805R_Company).Sum(s => s.detail.Sum(ss => ss.ViewPoint.GetInt() * ss.qty));
                            List<Page_3_2_2_ViewModel.SubTotalData> totalAmount = new List<Page_3_2_2_ViewModel.SubTotalData>();
                            foreach (ITB_O_0805R_Company item in vm.Tabs.Select(s => s.Data as ITB_O_0805R_Company))
                            {
                                totalAmount.Add(new Page_3_2_2_ViewModel.SubTotalData()
                                {
                                    CompanyName = item.name,
                                    DeliverFreeColor = item.detail.Sum(s => s.ViewPrice.GetInt() * s.qty) >= item.free_shipping ? Color.Red : Color.Silver,
                                });
                                totalAmount.AddRange(item.detail.Select(s => new Page_3_2_2_ViewModel.SubTotalData()
                                {
                                    ProductName = $"{s.product_title}({s.style})",
                                    Price = (s.ViewPrice.GetInt() * s.qty).ToString(),
                                }));

                                if (item.detail.Sum(s => s.ViewPrice.GetInt() * s.qty) < item.free_shipping)
                                {
                                    totalAmount.Add(new Page_3_2_2_ViewModel.SubTotalData()
                                    {
                                        ProductName = $"運費",
                                        Price = item.shipping_fee.ToString(),
                                    });
                                }
                            }
                            vm.SubtotalList = totalAmount.ToObservableCollection();
                            vm.TotalAmount = totalAmount.Sum(s => s.Price.GetInt()).ToString();
                            vm.TotalPoint = point > 0 ? point.ToString() : "";
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes the tapped cart line to the view model's delete command, and only when CanExecute
        /// allows it.
        /// </summary>
        private void Delete_Tapped(object sender, EventArgs e)
        {
            try
            {
                View sdr = sender as View;
                if (sdr != null)
                {
                    ITB_O_0805R_Detail data = sdr.BindingContext as ITB_O_0805R_Detail;
                    if (data != null)
                    {
                        Page_3_2_2_ViewModel vm = this.BindingContext as Page_3_2_2_ViewModel;
                        if (vm != null && vm.OrderDeleteCommand.CanExecute(data))
                        {
                            vm.OrderDeleteCommand.Execute(data);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lets the user pick another variant of a cart line from an action sheet and moves the
        /// line to it on the server.
        /// </summary>
        private async void Option_Tapped(object sender, EventArgs e)
        {
            try
            {
                View sdr = sender as View;
                if (sdr != null)
                {
                    ITB_O_0805R_Detail data = sdr.BindingContext as ITB_O_0805R_Detail;
                    if (data != null)
                    {
                        // Only variants with inventory above zero are offered. For type "1" the
                        // label is style and size joined by a slash; otherwise it is style alone.
                        var options = data.detail.Where(f => f.inventory.GetInt() > 0).Select(s => new { ID = s.id, Text = data.type == "1" ? s.style + " / " + s.size : s.style, Qty = s.inventory, OptionData = s });
                        // The second argument is the cancel label, and the returned string is
                        // compared with it below. The sheet has no title and no destructive
                        // button.
                        string dialogResult = await DisplayActionSheet("", "取消", null, options.Select(s => s.Text).ToArray());
                        if (dialogResult != "取消")
                        {
                            // The chosen label is matched back to a variant by text, so when two
                            // variants share a label the first one wins. A result that matches no
                            // label does nothing.
                            var option = options.FirstOrDefault(f => f.Text == dialogResult);
                            if (option != null)
                            {
                                var updateRequest = new ITB_O_0806()
                                {
                                    shopCartId = data.shopCartId,
                                    compId = data.CompID,
                                    productId = data.product_id,
                                    qty = Math.Min(data.qty, option.OptionData.inventory.GetInt()).ToString(),
                                    detailId = option.ID,
                                    type = data.type,
                                    pickupTime = data.pickup_time,
                                    returnTime = data.return_time,
                                };
                                ITB_O_0806R reponse = await ApiCentre.Instance.Request0806(updateRequest);
                                if (reponse.result == "0")
                                {
                                    // id, style, size and inventory are copied only after the server
                                    // accepts the change, so a failed request leaves the line as
                                    // it was.
                                    data.id = option.ID;
                                    data.style = option.OptionData.style;
                                    data.size = option.OptionData.size;
                                    data.inventory = option.OptionData.inventory.GetInt();
                                    // The quantity is overwritten only when the clamp lowered it;
                                    // the two values are compared as strings.
                                    if (updateRequest.qty != data.qty.ToString())
                                    {
                                        data.qty = updateRequest.qty.GetInt();
                                    }
                                }
                                else
                                {
                                    // Unlike the quantity handlers, the failure toast gets the
                                    // reply's message text and false, not the whole reply.
                                    DataCentre.Instance.ToastMessage(reponse.message, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forwards a tapped product object to the view model's product command when CanExecute
        /// allows it.
        /// </summary>
        private void ProductTabs_Tapped(object sender, EventArgs e)
        {
            try
            {
                View sdr = sender as View;
                if (sdr != null)
                {
                    ProductObject data = sdr.BindingContext as ProductObject;
                    if (data != null)
                    {
                        Page_3_2_2_ViewModel vm = this.BindingContext as Page_3_2_2_ViewModel;
                        if (vm != null && vm.ProductCommand.CanExecute(data))
                        {
                            vm.ProductCommand.Execute(data);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forwards a tapped tab object to the view model's tab command when CanExecute allows it.
        /// </summary>
        private void Tap_Tapped(object sender, EventArgs e)
        {
            try
            {
                View sdr = sender as View;
                if (sdr != null)
                {
                    TabObject data = sdr.BindingContext as TabObject;
                    if (data != null)
                    {
                        Page_3_2_2_ViewModel vm = this.BindingContext as Page_3_2_2_ViewModel;
                        if (vm != null && vm.TabCommand.CanExecute(data))
                        {
                            vm.TabCommand.Execute(data);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Undoes BtnDescription_Clicked when the editor loses focus: it slides the scroll view
        /// back to Y 0 over 250 ms and shows the button again.
        /// </summary>
        private void TxtDescription_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The animation is started without awaiting it, so the button reappears while
                    // the slide is still running.
                    scrBase.TranslateTo(scrBase.X, 0, 250);
                    btnDescription.IsVisible = true;
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Brings the description editor into view: it centres the button without animation, then
        /// shifts the scroll view up by 130 times BasicSpace over 100 ms. This block has no try,
        /// unlike the other handlers.
        /// </summary>
        private void BtnDescription_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await scrBase.ScrollToAsync(btnDescription, ScrollToPosition.Center, false);
                await scrBase.TranslateTo(scrBase.X, (-130*DataCentre.Instance.BasicSpace), 100);
                // Focus is given only after both awaits finish, so the editor is already in place
                // before anything reacts to the focus. The button is hidden after that;
                // TxtDescription_Unfocused shows it again.
                txtDescription.Focus();
                btnDescription.IsVisible = false;
            });
        }
    }
}
