// Stand-in for Prism.Behaviors (Prism.Forms): the behavior Prism puts on each NavigationPage it
// makes, so a pop it did not make (the back button) still tells the pages they were left and
// returned to.
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            AssociatedObject = null;
        }
    }

    public class NavigationPageSystemGoBackBehavior : BehaviorBase<NavigationPage>
    {
        protected override void OnAttachedTo(NavigationPage bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Popped += NavigationPage_Popped;
        }

        protected override void OnDetachingFrom(NavigationPage bindable)
        {
            bindable.Popped -= NavigationPage_Popped;
            base.OnDetachingFrom(bindable);
        }

        void NavigationPage_Popped(object sender, NavigationEventArgs e)
        {
            if (!PageNavigationService.Navigating)
                PageUtilities.HandleSystemGoBack(e.Page, AssociatedObject.CurrentPage);
        }
    }
}
