/*
 * Bindable menu item models. MenuObject carries an item's ID, title, icon, tag and index.
 * FunctionMenuObject adds a message count, a navigation link with parameters, a login-required
 * flag and an alert message. Each setter goes through SetProperty, so bindings are notified when a
 * value is assigned.
 */
using Prism.Navigation;
using TorlaZa.ViewModels;

namespace TorlaZa.Models {
    public class MenuObject : BaseBindableClass {
        private string _ID = "";
        private string _title = "";
        private string _Icon = "";
        /// <summary>
        /// Tag is typed object but starts as an empty string.
        /// </summary>
        private object _Tag = "";
        /// <summary>
        /// Index is kept as a string, unlike the int TabObject.Index.
        /// </summary>
        private string _Index = "";

        public string ID {
            get => _ID;
            set => SetProperty(ref _ID, value);
        }

        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Icon {
            get => _Icon;
            set => SetProperty(ref _Icon, value);
        }

        public object Tag {
            get => _Tag;
            set => SetProperty(ref _Tag, value);
        }

        public string Index {
            get => _Index;
            set => SetProperty(ref _Index, value);
        }
    }

    public class FunctionMenuObject : MenuObject {
        private string _MessageCount = "";
        private string _NavigationLink = "";
        /// <summary>
        /// Starts null, unlike the string fields, which start empty; NavigationLoginRequired starts
        /// false.
        /// </summary>
        private NavigationParameters _NavigationParameters;
        private bool _NavigationLoginRequired;
        private string _AlertMessage = "";

        public string MessageCount {
            get => _MessageCount;
            set => SetProperty(ref _MessageCount, value);
        }

        public string NavigationLink {
            get => _NavigationLink;
            set => SetProperty(ref _NavigationLink, value);
        }

        public NavigationParameters NavigationParameters {
            get => _NavigationParameters;
            set => SetProperty(ref _NavigationParameters, value);
        }

        public bool NavigationLoginRequired {
            get => _NavigationLoginRequired;
            set => SetProperty(ref _NavigationLoginRequired, value);
        }

        public string AlertMessage {
            get => _AlertMessage;
            set => SetProperty(ref _AlertMessage, value);
        }
    }
}
