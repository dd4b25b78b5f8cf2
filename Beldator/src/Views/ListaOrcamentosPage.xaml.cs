/*
 * Code-behind for a Xamarin.Forms page that records an App Center event when created and forwards
 * menu-item clicks and page appearance to commands on its ListaOrcamentosPageViewModel binding
 * context.
 */
using Prism.Navigation;
using Beldator.ViewModels;
using Xamarin.Forms;

namespace Beldator.Views
{
    public partial class ListaOrcamentosPage : ContentPage
    {
        public ListaOrcamentosPage()
        {
            InitializeComponent();
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("abriu a pagina: ListaOrcamentosPage");
        }

        private void Handle_Clicked(object sender, System.EventArgs e)
        {

            // The cast requires that only MenuItem events use this handler.
            var m = (MenuItem)sender;
            (BindingContext as ListaOrcamentosPageViewModel).DeletePedidoCommand.Execute(m.CommandParameter);
        }

        protected override void OnAppearing()
        {
            // Runs the fetch command on every appearance, not just the first, so the list is
            // reloaded on each return to the page.
            base.OnAppearing();
            (BindingContext as ListaOrcamentosPageViewModel).BuscarPedidosCommand.Execute();
        }
    }
}
