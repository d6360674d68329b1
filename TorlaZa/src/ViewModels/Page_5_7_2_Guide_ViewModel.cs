/*
 * Shows one guide as a list of images. OnNavigatedTo expects a "Data" parameter holding a
 * TabObject whose Data is a List<string> of image names. It takes the page title from that object
 * and turns each name into an image URL. If the parameter is missing or of another type, the title
 * stays "其他" and the list stays empty. The commands do nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    public class Page_5_7_2_Guide_ViewModel : Page_Base_ViewModel
    {
        private ObservableCollection<TabObject> _List = new ObservableCollection<TabObject>();
        public ObservableCollection<TabObject> List
        {
            get
            {
                return _List;
            }
            set
            {
                SetProperty(ref _List, value);
            }
        }

        public ICommand TapCommand { set; get; }

        public Page_5_7_2_Guide_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "其他";

            AppearingCommand = new DelegateCommand(async () =>
            {
              
            });

            TapCommand = new DelegateCommand<TabObject>(async (data) =>
            {
               
            });
        }


        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("Data"))
            {
                var obj = (parameters["Data"] as TabObject);
                if (obj != null)
                {
                    var data = (obj.Data as List<string>);
                    if (data != null)
                    {
                        Title = obj.Title;
                        // Each name becomes the fixed guide upload folder plus the name plus
                        // ".png". For example, "img_ticket1" becomes that folder followed by
                        // "img_ticket1.png". The list order is kept.
                        List = data.Select(s => new TabObject { Image = "https://app.transit-terminal.example/upload/guide/" + s + ".png" }).ToList().ToObservableCollection();
                    }
                }
            }
        }

    }
}
