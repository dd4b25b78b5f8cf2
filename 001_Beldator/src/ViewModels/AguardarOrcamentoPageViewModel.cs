using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Beldator.Models;

namespace Beldator.ViewModels
{
	/// <summary>
	/// Waiting screen shown after a quote request is sent; it polls until an active order exists,
	/// then opens the quote list.
	/// </summary>
	public class AguardarOrcamentoPageViewModel : BindableBase, INavigationAware
	{
		private readonly INavigationService _navigationService;

		public AguardarOrcamentoPageViewModel( INavigationService navigationService )
		{
			_navigationService = navigationService;
			new DelegateCommand( IrListaOrcamentos ).Execute();
		}

        private async void IrListaOrcamentos()
        {
            // Polls every 5 seconds with no upper bound; if no active order ever appears the loop
            // keeps running even after leaving this page.
            while (!await new Pedidos().PedidosAtivosAsync())
            {
                await Task.Delay(5000);
            }

            // The absolute URI resets the navigation stack, so back does not return to the waiting
            // screen.
            await _navigationService.NavigateAsync("/NavigationPage/ListaOrcamentosPage");
        }

		public void OnNavigatedFrom(NavigationParameters parameters)
		{

		}

		public void OnNavigatedTo(NavigationParameters parameters)
		{

		}

		public void OnNavigatingTo(NavigationParameters parameters)
		{

		}

        
    }
}
