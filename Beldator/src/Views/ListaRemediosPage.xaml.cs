/*
 * Code-behind for a page that loads its compiled XAML and then records an analytics event whenever
 * an instance is constructed.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;

namespace Beldator.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListaRemediosPage : ContentPage
	{
		public ListaRemediosPage () 
		{
			InitializeComponent ();
			// The event is sent with null properties, so it carries only its name.
			Analytics.TrackEvent("abriu a pagina: ListaRemediosPage", null);
		}
	}
}
