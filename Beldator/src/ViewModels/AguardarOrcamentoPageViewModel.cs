/*
 * Waits until Pedidos reports active orders, checking every five seconds, then opens the quote
 * list as the new root of the navigation stack. The constructor starts the loop, leaving the page
 * cancels the shared token source, and returning restarts the loop only if that source was
 * cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Beldator.Models;

namespace Beldator.ViewModels
{
	public class AguardarOrcamentoPageViewModel : BindableBase, INavigationAware
	{
		private readonly INavigationService _navigationService;
		private CancellationTokenSource _espera;

		public AguardarOrcamentoPageViewModel( INavigationService navigationService )
		{
			_navigationService = navigationService;
			// Execute runs the async method synchronously up to its first await, so _espera is
			// already set when OnNavigatedFrom or OnNavigatedTo reads it.
			new DelegateCommand( IrListaOrcamentos ).Execute();
		}

        private async void IrListaOrcamentos()
        {
            // Polls every 5 seconds with no upper bound while this page is shown; leaving it stops
            // the loop, and coming back to it starts a new one.
            var espera = _espera = new CancellationTokenSource();
            // The local copy lets an older loop see its own cancelled source even after a restart
            // has replaced _espera.
            while (!espera.IsCancellationRequested && !await new Pedidos().PedidosAtivosAsync())
            {
                // The delay does not take the token, so a cancellation is only noticed once the
                // current wait ends.
                await Task.Delay(5000);
            }
            if (espera.IsCancellationRequested)
                return;

            await _navigationService.NavigateAsync("/NavigationPage/ListaOrcamentosPage");
        }

		public void OnNavigatedFrom(NavigationParameters parameters)
		{
			_espera.Cancel();
		}

		public void OnNavigatedTo(NavigationParameters parameters)
		{
			if (_espera.IsCancellationRequested)
				IrListaOrcamentos();
		}

		public void OnNavigatingTo(NavigationParameters parameters)
		{

		}

        
    }
}
