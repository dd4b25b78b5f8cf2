/*
 * Backs the home screen. Each arrival runs Startup and VerificarPedidos. Startup refreshes the
 * medicine list and looks for nearby pharmacies; when none is found, it sends the user to the
 * sign-up or sign-up-done page depending on the stored "cadastrou" flag. VerificarPedidos sets
 * TemPedido when any order exists. The four navigation commands share one pattern: without a
 * connection they go to SemConexaoPage, otherwise they push their list page.
 */
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Beldator.Helpers;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Beldator.ViewModels
{
    public class MainPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IProgress _progress;

        /// <summary>
        /// Static, so every instance of this view model shares the same flag.
        /// </summary>
        private static bool _temPedido;

        public ICommand RemedioCommand => new DelegateCommand(async () =>
        {
            // The leading slash makes this an absolute navigation in Prism, replacing the stack,
            // while the list pages below are pushed relative to this one.
            if (await ConnectivityUtil.IsConnected() == false)
            {
                await _navigationService.NavigateAsync("/SemConexaoPage");
                return;
            }
            await _navigationService.NavigateAsync("ListaRemediosPage");
        });

        public ICommand ReceitaCommand => new DelegateCommand(async () =>
        {
            if (await ConnectivityUtil.IsConnected() == false)
            {
                await _navigationService.NavigateAsync("/SemConexaoPage");
                return;
            }
            await _navigationService.NavigateAsync("ListaReceitasPage");
        });

        public ICommand IrParaOrcamentos => new DelegateCommand(async () =>
        {
            if (await ConnectivityUtil.IsConnected() == false)
            {
                await _navigationService.NavigateAsync("/SemConexaoPage");
                return;
            }
            await _navigationService.NavigateAsync("ListaOrcamentosPage");
        });

        public ICommand PesquisarCommand => new DelegateCommand(async () =>
        {
            if (await ConnectivityUtil.IsConnected() == false)
            {
                await _navigationService.NavigateAsync("/SemConexaoPage");
                return;
            }
            await _navigationService.NavigateAsync("ListaDigitarRemediosPage");
        });

        /// <summary>
        /// The progress indicator is hidden on every path: the normal one, a disconnected return and
        /// an exception.
        /// </summary>
        public ICommand Startup => new DelegateCommand(async () =>
        {
            try
            {
                _progress.Show("Atualizando Remedios");
                if (await ConnectivityUtil.IsConnected() == false)
                {
                    await _navigationService.NavigateAsync("/SemConexaoPage");
                    return;
                }
                // Medicines load before the pharmacy check; if loading throws, the catch skips any
                // redirection.
                await new Remedios().GetRemediosAsync();
                // The user is redirected only when no pharmacy is nearby; the else belongs to the
                // inner if, so when pharmacies are found the user stays here.
                if (await VerificarDrogarias() == false)
                    if (Settings.AppSettings.GetValueOrDefault("cadastrou", false))
                        await _navigationService.NavigateAsync("/CadastroConcluidoPage");
                    else
                        await _navigationService.NavigateAsync("/CadastroPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                _progress.Hide();
            }
        });

        public ICommand VerificarPedidos => new DelegateCommand(async () =>
        {
            try
            {
                // Reset before the query, so a failing query leaves the flag false.
                TemPedido = false;
                var pedidos = new Models.Pedidos();
                if (((await pedidos.GetPedidosAsync()).Count > 0))
                {
                    TemPedido = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        });

        public string Version => VersionUtil.VersionNumber;

        public bool TemPedido
        {
            get => _temPedido;
            set
            {
                _temPedido = value;
                RaisePropertyChanged(nameof(TemPedido));
            }
        }

        public MainPageViewModel(INavigationService navigationService, IProgress progress)
        {
            _navigationService = navigationService;
            _progress = progress;
            // Because the backing field is static, building a new instance clears the flag left by
            // the previous one.
            TemPedido = false;
        }

        private async Task<bool> VerificarDrogarias()
        {
            // The bool result is not checked, so a failed fix leaves LocationUtil's static
            // coordinates at their previous values.
            await new LocationUtil().PegarPosicao();
            // Code after this await may run off the UI thread; it touches no UI, and Startup's own
            // await resumes on its captured context.
            var drogarias = await new Drogarias().BuscarDrogariasProximas().ConfigureAwait(false);
            // A null or empty result means no pharmacy was found.
            if (drogarias == null || drogarias.Any() == false || drogarias == null)
                return false;
            return true;
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Both commands start without waiting for each other, so their work runs interleaved.
            Startup.Execute(null);
            VerificarPedidos.Execute(null);
        }
    }
}
