/*
 * Bindable base whose two read-only properties pass DataCentre's shared BasicSpace and BasicFont
 * values through for binding.
 */
using PRISALIN.Support;
using Prism.Mvvm;

namespace TorlaZa.ViewModels
{
    public class BaseBindableClass : BindableBase
    {
        public double BasicSpace
        {
            get { return DataCentre.Instance.BasicSpace; }
        }

        public double BasicFont
        {
            get { return DataCentre.Instance.BasicFont; }
        }
    }
}
