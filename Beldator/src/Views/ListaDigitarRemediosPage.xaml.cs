/*
 * Page code-behind that logs its opening with App Center Analytics and passes menu-item taps and
 * each appearance to commands on its bound view model.
 */
using Beldator.ViewModels;
using Xamarin.Forms;

namespace Beldator.Views
{
	public partial class ListaDigitarRemediosPage : ContentPage
	{
		public ListaDigitarRemediosPage ()
		{
			InitializeComponent ();
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"abriu a pagina: {GetType().Name}");
		}

		private void Handle_Clicked(object sender, System.EventArgs e)
		{
			// The tapped menu item's CommandParameter becomes the argument of the delete command.
			var menuItem = (MenuItem)sender;
			var commandParameter = menuItem.CommandParameter;

			(BindingContext as ListaDigitarRemediosPageViewModel).DeleteRemedioCommand.Execute(commandParameter);
		}

        protected override void OnAppearing()
        {
            // Runs on every appearance, so the autocomplete list is refilled each time the page
            // shows.
            base.OnAppearing();
            (BindingContext as ListaDigitarRemediosPageViewModel).PreencherAutoCompleteCommand.Execute(null);
        }
	}
}
