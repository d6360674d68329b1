/*
 * Builds a full-size background by stacking three images in a single-column grid. The top and
 * bottom pieces sit in rows sized to their content, and the middle piece stretches over the height
 * left between them.
 */
using Xamarin.Forms;
using PRISALIN.Support;

using  FFImageLoading.Forms;
namespace  TorlaZa.Views
{	
	public class RadiusShadowBackGround : Grid {
		public RadiusShadowBackGround () {
			
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;
			RowSpacing = 0;
			ColumnSpacing = 0;
			// The spacing resource is negated, so the pieces overhang the grid's top and bottom
			// edges; a resource value of 2 gives padding 0,-2.
			Padding = new Thickness ( 0 , DataCentre.Instance.GetStaticResourceSize("spaceSizeMicroX0Point3") * -1);
			
			// The 100 weight on the middle row has no effect on its own, because it is the only
			// star row and takes all remaining height.
			RowDefinitions = new RowDefinitionCollection {
				new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) },
				new RowDefinition { Height = new GridLength (100, GridUnitType.Star) },
				new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) },
			};
			
			Children.Add (
				new CachedImage {
					Source = "bg_main_top",
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Aspect = Aspect.Fill
				}, 
				0, 
				0
			);
			
			Children.Add (
				new Image {
					Source = "bg_main_middle",
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Aspect = Aspect.Fill
				}, 
				0, 
				1
			);
			
			Children.Add (
				new CachedImage {
					Source = "bg_main_bottom",
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Aspect = Aspect.Fill
				}, 
				0, 
				2
			);
		}
	}
}
