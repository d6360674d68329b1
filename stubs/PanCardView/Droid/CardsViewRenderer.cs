// Stand-in for PanCardView.Droid.CardsViewRenderer: Preserve only keeps the renderer from the
// linker on Android; there is no linker here.
namespace PanCardView.Droid
{
    public static class CardsViewRenderer
    {
        public static void Preserve()
        {
        }
    }
}
