using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using Prism.Navigation;
using TorlaZa.Models;
using Toolbox.Controls;
#if false // namespaces this app does not have
using Toolbox.Extensions.Commands;
#endif
using Utility;
#if false // namespaces this app does not have
using Utility.Interfaces;
#endif
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_6_3 : PageBase
    {
        /// <summary>
        /// The binding context must expose CreditCards, AddCreditCardCommand, ConfirmCommand and
        /// CreditCardCommand, which each card reaches through the page root.
        /// </summary>
        public Page_2_6_3()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception)
            {
            }
        }
    }
}
