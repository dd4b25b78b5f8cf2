/*
 * Content page that loads its XAML layout, then logs an App Center analytics event each time it is
 * constructed.
 */
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Beldator.Views
{
	public partial class PedidoConcluidoPage : ContentPage
	{
		public PedidoConcluidoPage()
		{
			InitializeComponent();
			Analytics.TrackEvent("abriu a pagina: PedidoConcluidoPage");
		}
	}
}
