/*
 * Backs a popup where a user picks either a product variant or, for rental items, a pickup and
 * return location pair, and then a quantity to add to the cart. Assigning ViewData runs SetupView,
 * which picks product mode or rental mode from the item type. Product mode fills ProductItems, and
 * rental mode fills the location maps that the two location commands read. The chosen variant or
 * location pair sets Inventory, DetailID and ItemLimit, and those commands pull Count down to the
 * new limit. Plus and Minus then move Count between zero and ItemLimit, and the add-to-cart
 * command only raises AddCarted.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Popup_3_1_3_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Maps each pickup location to the return locations offered with it. Its keys fill the
        /// pickup action sheet, and the list for the chosen pickup fills the return sheet.
        /// </summary>
        private MultiMap<string> _locationMap = new MultiMap<string>();
        /// <summary>
        /// Keyed by the pickup and return location joined with no separator, giving the detail id
        /// and stock for that pair. It is filled only in rental mode.
        /// </summary>
        private Dictionary<string, LocationObject> _locationDic = new Dictionary<string, LocationObject>();
        /// <summary>
        /// Location pair last chosen; it is set back to null whenever a new pickup is picked.
        /// </summary>
        private LocationObject _curLocationObj;
        private ITB_O_0804R _ViewData;
        /// <summary>
        /// Setting ViewData runs SetupView with the new value and raises no change notification, so
        /// it is set from code once the item data is ready.
        /// </summary>
        public ITB_O_0804R ViewData { get { return _ViewData; } set { _ViewData = value; SetupView(value); } }

        private string _productCount = "0";
        public string ProductCount { get { return _productCount; } set { SetProperty(ref _productCount, value); } }

        private string _inventory = "";
        public string Inventory
        {
            get { return _inventory; }
            set
            {
                // _inventoryCount is taken from the raw value before the value is rewritten into
                // display text. For example, "3" stores 3 and shows the stock label with 3, while
                // "0" stores 0 and shows the restock text.
                _inventoryCount = value.GetInt();
                value = _inventoryCount == 0 ? "補貨中" : value = "庫存：" + value;

                SetProperty(ref _inventory, value);
            }
        }

        private DateTime _pickupTime = DateTime.Today;
        /// <summary>
        /// Moving the pickup date also moves the earliest allowed return date, and moving the
        /// return date caps the latest pickup date, so the two pickers keep pickup on or before
        /// return.
        /// </summary>
        public DateTime PickupTime { get { return _pickupTime; } set { SetProperty(ref _pickupTime, value); MinReturnTime = value; } }

        private DateTime _returnTime = DateTime.Today;
        public DateTime ReturnTime { get { return _returnTime; } set { SetProperty(ref _returnTime, value); MaxPickupTime = value; } }

        private DateTime _MinPickupTime = DateTime.Today;
        public DateTime MinPickupTime { get { return _MinPickupTime; } set { SetProperty(ref _MinPickupTime, value); } }

        /// <summary>
        /// Pickup dates start in a window from today to three months ahead; choosing a return date
        /// replaces this upper bound.
        /// </summary>
        private DateTime _MaxPickupTime = DateTime.Today.AddMonths(3);
        public DateTime MaxPickupTime { get { return _MaxPickupTime; } set { SetProperty(ref _MaxPickupTime, value); } }

        private DateTime _MinReturnTime = DateTime.Today;
        public DateTime MinReturnTime { get { return _MinReturnTime; } set { SetProperty(ref _MinReturnTime, value); } }

        /// <summary>
        /// EndLocationCommand checks for this initial text to tell that no pickup has been chosen
        /// yet.
        /// </summary>
        private string _pickupLocation = "請選擇";
        public string PickupLocation { get { return _pickupLocation; } set { SetProperty(ref _pickupLocation, value); } }

        private string _returnLocation = "請選擇";
        public string ReturnLocation { get { return _returnLocation; } set { SetProperty(ref _returnLocation, value); } }

        private bool _productVisible = false;
        public bool ProductVisible { get { return _productVisible; } set { SetProperty(ref _productVisible, value); } }

        private bool _rentVisible = false;
        public bool RentVisible { get { return _rentVisible; } set { SetProperty(ref _rentVisible, value); } }

        private string _DetailID = "";
        public string DetailID { get { return _DetailID; } set { SetProperty(ref _DetailID, value); } }

        private ObservableCollection<ProductDetailObject> _productItems = new ObservableCollection<ProductDetailObject>();
        public ObservableCollection<ProductDetailObject> ProductItems { get { return _productItems; } set { SetProperty(ref _productItems, value); } }

        public ICommand StartRentTimeCommand { get; set; }
        public ICommand EndRentTimeCommand { get; set; }
        public ICommand StartLocationCommand { get; set; }
        public ICommand EndLocationCommand { get; set; }
        public ICommand ProductCommand { get; set; }
        public ICommand MinusCommand { get; set; }
        public ICommand PlusCommand { get; set; }
        public ICommand AddShoppingCartCommand { get; set; }
        /// <summary>
        /// Quantity chosen, kept as an int for the clamping arithmetic; ProductCount carries the
        /// same number as text for the view and is refreshed after each change.
        /// </summary>
        public int Count = 0;
        /// <summary>
        /// Stock parsed from the last value given to Inventory.
        /// </summary>
        private int _inventoryCount;
        /// <summary>
        /// Upper bound for Plus: the stock of a location pair, or the smaller of stock and the
        /// variant's own limit for a product.
        /// </summary>
        private int ItemLimit = 0;

        public event EventHandler AddCarted;
        protected void OnAddCarted(EventArgs e)
        {
            AddCarted?.Invoke(this, e);
        }

        public event EventHandler Confirmed;
        protected void OnConfirmed(EventArgs e)
        {
            if (Confirmed != null)
                Confirmed(this, e);
        }
        public Popup_3_1_3_ViewModel(IPageDialogService pageDialogService)
        {
            try
            {
                PageDialogService = pageDialogService;
                StartRentTimeCommand = new DelegateCommand(() =>
                {
                    var config = new DatePromptConfig();
                    config.OkText = "確認";
                    config.CancelText = "取消";
                    config.IsCancellable = true;
                    config.AndroidStyleId = 0;
                    config.Title = "選擇日期";
                    // The upper bound follows the chosen return date through the ReturnTime
                    // setter.
                    config.MinimumDate = MinPickupTime;
                    config.MaximumDate = MaxPickupTime;

                    config.OnAction = result =>
                    {
                        PickupTime = result.SelectedDate;
                        MinReturnTime = result.SelectedDate;
                    };
                    UserDialogs.Instance.DatePrompt(config);                   
                });
                EndRentTimeCommand = new DelegateCommand(() =>
                {
                    var config = new DatePromptConfig();
                    config.OkText = "確認";
                    config.CancelText = "取消";
                    config.IsCancellable = true;
                    config.AndroidStyleId = 0;
                    config.Title = "選擇日期";
                    // Only a lower bound is set, so the return date can be any day from the
                    // current pickup date on.
                    config.MinimumDate = MinReturnTime;

                    config.OnAction = result =>
                    {
                        ReturnTime = result.SelectedDate;
                        MaxPickupTime = result.SelectedDate;
                    };
                    UserDialogs.Instance.DatePrompt(config);                    
                });
                StartLocationCommand = new DelegateCommand(async () =>
                {
                    // Offers every pickup location from the rental data; a result equal to the
                    // cancel label is treated as no choice.
                    var selectedLocation = await PageDialogService.DisplayActionSheetAsync(
                        "",
                        "取消",
                         null,
                        _locationMap.Keys.ToArray());

                    if (selectedLocation != "取消")
                    {
                        PickupLocation = selectedLocation;
                        // A new pickup invalidates the earlier return choice, its stock and the
                        // count. They stay cleared until a return location is picked again.
                        ReturnLocation = "";
                        Inventory = "";
                        ItemLimit = 0;
                        _curLocationObj = null;
                        Count = 0;
                        ProductCount = Count.ToString();
                    }
                        
                });

                EndLocationCommand = new DelegateCommand(async () =>
                {
                    // Return choices depend on the pickup, so the sheet opens only once a pickup
                    // other than the placeholder is set.
                    if (string.IsNullOrEmpty(PickupLocation) || PickupLocation == "請選擇")
                        return;
                    var selectedLocation = await PageDialogService.DisplayActionSheetAsync(
                        "",
                        "取消",
                         null,
                         _locationMap[PickupLocation].ToArray());

                    if (selectedLocation != "取消")
                    {
                        ReturnLocation = selectedLocation;
                        // The key is built the same way SetupView built it, and each return listed
                        // under this pickup was added to the dictionary together with it.
                        _curLocationObj = _locationDic[PickupLocation + selectedLocation];
                        if (_curLocationObj.IsNotNull())
                        {
                            Inventory = _curLocationObj.Inventory;
                            DetailID = _curLocationObj.DetailId;
                            // In rental mode the limit is the pair's stock alone, with no per-item
                            // limit as in product mode.
                            ItemLimit = _curLocationObj.Inventory.GetInt();
                            // A count above the new pair's stock comes down to it.
                            Count = Math.Min(Count, ItemLimit);
                            ProductCount = Count.ToString();
                        }
                            
                    }
                });

                ProductCommand = new DelegateCommand<object>(obj =>
                {
                    // The command parameter is the tapped ProductDetailObject; any other parameter
                    // is ignored.
                    var data = obj as ProductDetailObject;
                    if (data.IsNotNull())
                    {
                        data.Activate();
                        Inventory = data.Inventory;
                        DetailID = data.DetailId;
                        // For example, a stock of "10" with an item limit of 2 gives ItemLimit 2,
                        // so Plus stops at 2.
                        ItemLimit = Math.Min(data.Inventory.GetInt(), data.ItemLimit);
                        // A count above the new variant's limit comes down to it.
                        Count = Math.Min(Count, ItemLimit);
                        ProductCount = Count.ToString();
                    }
                });

                MinusCommand = new DelegateCommand(() => {
                    // Count never drops below zero.
                    if (Count <= 0) Count = 0;
                    else Count--;
                    ProductCount = Count.ToString();
                });

                PlusCommand = new DelegateCommand(() => {
                    // Count never rises above ItemLimit; with a limit of 0, Plus leaves it at 0.
                    if (Count >= ItemLimit) Count = ItemLimit;
                    else Count++;
                    ProductCount = Count.ToString();
                });

                AddShoppingCartCommand = new DelegateCommand(async () => {
                    // The event carries null args, only the view model as sender.
                    OnAddCarted(null);
                });
            }
            catch (Exception) { }
        }

        private void SetupView(ITB_O_0804R viewData)
        {
            // Type 4 marks a rental item; every other type shows the variant list.
            if (viewData.type.GetInt() != 4)
            {
                ProductVisible = true;
                RentVisible = false;

                // With no detail entries nothing is built, and the earlier selection state stays
                // as it was.
                if (viewData.detail.Count > 0)
                {
                    var list = new List<ProductDetailObject>();
                    foreach (var info in viewData.detail)
                    {
                        // Title joins style and size with a slash only when size is present. For
                        // type "9" the per-item limit is parsed from the size field; otherwise it
                        // equals the variant's stock.
                        list.Add(new ProductDetailObject
                        {
                            DetailId = info.id,
                            Serial = viewData.serial,
                            Type = viewData.type,
                            Image = viewData.imageList.FirstOrDefault(),
                            Title = info.style + (string.IsNullOrEmpty(info.size) ? "" : "/" ) + info.size,
                            CompanyName = viewData.company_name,
                            CompanyLogo = viewData.company_image,
                            Inventory = info.inventory,
                            ItemLimit = viewData.type == "9" ? info.size.GetInt() : info.inventory.GetInt()
                        });
                    }
                    ProductItems = new ObservableCollection<ProductDetailObject>(list);
                    // The first variant starts out selected.
                    ProductItems[0].Activate();
                    DetailID = ProductItems[0].DetailId;
                    Inventory = ProductItems[0].Inventory;
                    // Inventory must be set on the line above first, because its setter fills
                    // _inventoryCount. For example, stock "5" and an item limit of 3 give
                    // ItemLimit 3.
                    ItemLimit = Math.Min(_inventoryCount, ProductItems[0].ItemLimit);
                    // The count starts at 1 when the first variant has stock, and at 0 when it has
                    // none.
                    Count = Math.Min(ProductItems[0].Inventory.GetInt(), 1);
                    ProductCount = Count.ToString();
                }
            }
            else if (viewData.type.GetInt() == 4)
            {
                ProductVisible = false;
                RentVisible = true;

                foreach (var data in viewData.detail)
                {
                    // Entries missing either location are skipped and never offered.
                    if (!string.IsNullOrEmpty(data.pickup_location) && !string.IsNullOrEmpty(data.return_location))
                    {
                        _locationMap.Add(data.pickup_location, data.return_location);
                        // Each pickup and return pair must be unique, since Dictionary.Add throws
                        // on a repeated key.
                        _locationDic.Add(data.pickup_location + data.return_location, new LocationObject { DetailId = data.id, ReturnLocation = data.return_location, Inventory = data.inventory });
                    }
                }
            }
        }

        /// <summary>
        /// Holds what one pickup and return pair supplies: its detail id, return location and stock
        /// as text.
        /// </summary>
        public class LocationObject
        {
            public string DetailId { get; set; } = "";
            public string ReturnLocation { get; set; } = "";
            public string Inventory { get; set; } = "";
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
    }
}
