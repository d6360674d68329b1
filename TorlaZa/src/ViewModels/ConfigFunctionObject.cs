/*
 * Plain data holder; its auto-properties raise no change notifications when set.
 */
namespace TorlaZa.ViewModels
{
    public class ConfigFunctionObject : Prism.Mvvm.BindableBase
    {
        public string Image { get; set; } = "";
        public string Title { get; set; } = "";
        public bool Switch { get; set; } = true;
    }
}
