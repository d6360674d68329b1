// Stand-in for Prism.Mvvm (Prism.Core 7.1): BindableBase, and ViewModelLocationProvider, which
// gives a page type its view model type (registered, else by naming convention).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    public static class ViewModelLocationProvider
    {
        static readonly Dictionary<string, Type> _typeFactories = new Dictionary<string, Type>();

        public static void Register(string viewTypeName, Type viewModelType) => _typeFactories[viewTypeName] = viewModelType;

        /// <summary>
        /// X.Views.Name gives X.ViewModels.NameViewModel (NameModel when Name ends in View), or
        /// X.ViewModels.Name_ViewModel, from the view's assembly; null when there is none.
        /// </summary>
        internal static Type GetViewModelType(Type viewType)
        {
            if (_typeFactories.TryGetValue(viewType.ToString(), out var viewModelType))
                return viewModelType;
            var viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            return viewType.Assembly.GetType(viewModelName + (viewModelName.EndsWith("View") ? "Model" : "ViewModel"))
                ?? viewType.Assembly.GetType(viewModelName + "_ViewModel");
        }
    }
}
