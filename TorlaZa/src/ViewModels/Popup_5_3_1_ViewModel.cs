/*
 * Holds the data a ticket popup binds to: one ticket record and its list of detail entries. Both
 * are exposed as properties that raise change notifications through SetProperty when assigned.
 */
using System.Collections.Generic;
using ZXing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Commands;
using Prism.Navigation;
using Prism.AppModel;
using TorlaZa.Models;
using Prism.Events;
using PRISALIN.Support;
using ZXing.Net.Mobile.Forms;
using PRISALIN;
using Prism.Services;
using System.Net.Http;
using Xamarin.Forms.GoogleMaps;

namespace TorlaZa.ViewModels
{
    public class Popup_5_3_1_ViewModel : Page_Base_ViewModel
    {
        private Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData _TicketData;
        public Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData TicketData
        {
            get => _TicketData;
            set => SetProperty(ref _TicketData, value);
        }

        private List<ITB_O_0502R_tktDtl> _tktDtlList;
        public List<ITB_O_0502R_tktDtl> TktDtlList
        {
            get => _tktDtlList;
            set => SetProperty(ref _tktDtlList, value);
        }
        /// <summary>
        /// The constructor does no setup, so both properties stay null until they are assigned.
        /// </summary>
        public Popup_5_3_1_ViewModel()
        {
        }
    }
}
