/*
 * Shows one store's page: on arrival it takes a string CompanyID, requests the store's first page
 * of products through Request0814, and fills the name, logo, description, shipping note and
 * product list. IsFuctionEnable guards product taps: a tap clears it before navigating to the
 * product page, and the next appearance sets it again, so repeated taps open only one page.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;

namespace TorlaZa.ViewModels
{
    public class Page_3_2_3_ViewModel : Page_Base_ViewModel
    {
        #region Properties

        #region 一般屬性
        string _CompanyName = "";
        public string CompanyName
        {
            get => _CompanyName;
            set => SetProperty(ref _CompanyName, value);
        }

        string _CompanyLogo = "";
        public string CompanyLogo
        {
            get => _CompanyLogo;
            set => SetProperty(ref _CompanyLogo, value);
        }

        string _Description = "";
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        /// <summary>
        /// Stays empty unless the response carries both a free-shipping threshold and a shipping
        /// fee.
        /// </summary>
        string _FreeDeliverNote = "";
        public string FreeDeliverNote
        {
            get => _FreeDeliverNote;
            set => SetProperty(ref _FreeDeliverNote, value);
        }

        /// <summary>
        /// Holds only the products from page "1" of the store listing.
        /// </summary>
        ObservableCollection<ITB_O_0814R_Detail> _productItems = new ObservableCollection<ITB_O_0814R_Detail>();
        public ObservableCollection<ITB_O_0814R_Detail> ProductItems
        {
            get => _productItems;
            set => SetProperty(ref _productItems, value);
        }
        #endregion

        #region 命令屬性
        public ICommand ProductCommand { get; set; }
        #endregion

        #endregion

        #region Ctor
        public Page_3_2_3_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;

            this.Title = "";

            #region Init Commands
            // Nothing reloads on appearance. The store is loaded once in OnNavigatedTo; coming back
            // enables the product taps again.
            AppearingCommand = new DelegateCommand(async () =>
            {
                IsFuctionEnable = true;
            });

            // Ignores taps on anything other than a store product, and ignores taps while the flag
            // is cleared; if navigation throws, the flag stays false until the page appears again.
            ProductCommand = new DelegateCommand<object>(async (obj) =>
            {
                try
                {
                    if (obj is ITB_O_0814R_Detail _product
                        && IsFuctionEnable)
                    {
                        IsFuctionEnable = false;
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("id", _product.id);
                        await NavigationService.NavigateAsync($"Page_3_1_2", parameters);
                    }
                }
                catch { }
            }); 
            #endregion
        }
        #endregion

        /// <summary>
        /// Loads only when CompanyID is present and is a string; any exception, including a null
        /// list, is swallowed, leaving the page as it was.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("CompanyID"))
                {
                    if (parameters["CompanyID"] is string CompanyID)
                    {
                        var _data = await PRISALIN.Support.ApiCentre.Instance.Request0814(new ITB_O_0814()
                        {
                            companyId = CompanyID,
                            page="1"
                        });                        

                        if (_data.result == "0")
                        {
                            CompanyName = _data.name;
                            CompanyLogo = _data.image;
                            Description = _data.description;

                            // Both values must be non-empty before the note is built, e.g.
                            // threshold 1000 and fee 60.
                            if (!string.IsNullOrEmpty(_data.shipping_free)
                                && !string.IsNullOrEmpty(_data.shipping_fee))
                            {
                                FreeDeliverNote = $"此店家消費滿{_data.shipping_free}元免運費，未滿額運費為{_data.shipping_fee}元";
                            }

                            ProductItems = _data.list.ToObservableCollection();
                        }
                        else { PRISALIN.Support.DataCentre.Instance.ToastMessage(_data); }
                    }
                }
            }
            catch { }
        }
    }
}
