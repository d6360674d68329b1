namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Names of the registered pages, for building navigation paths.
    /// </summary>
    public class Page_Navigate_Key
    {
        public const string NavigationPage = nameof(NavigationPage);
        public const string Page_0_1_1 = nameof(Page_0_1_1);
        public const string Page_1_1_1 = nameof(Page_1_1_1);
        public const string Page_2_1_1 = nameof(Page_2_1_1);
    }

    /// <summary>
    /// The same names as Page_Navigate_Key.
    /// </summary>
    public class PageCollection : Page_Navigate_Key
    {
    }
}
