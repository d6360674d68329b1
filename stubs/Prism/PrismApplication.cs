// Stand-in for Prism.PrismApplicationBase (Prism.Forms) and Prism.DryIoc.PrismApplication: the
// base constructor registers the types, creates NavigationService and calls OnInitialized, so the
// derived constructor body can navigate.
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            var container = CreateContainerExtension();
            container.RegisterInstance(typeof(IContainerProvider), container);
            // Only these services are registered here; Prism also registers others, such as
            // IEventAggregator, and initializes modules before calling OnInitialized.
            container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            container.Register(typeof(INavigationService), typeof(PageNavigationService));
            platformInitializer?.RegisterTypes(container);
            RegisterTypes(container);
            NavigationService = (INavigationService)container.Resolve(typeof(INavigationService));
            OnInitialized();
        }

        protected INavigationService NavigationService { get; set; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer = null) : base(platformInitializer) { }

        protected override IContainerExtension CreateContainerExtension() => new DryIocContainerExtension();
    }
}
