/*
 * Lets the user replace the delivery address, either from the device position or by looking up a
 * postal code, and hands the result back to the previous page. The constructor binds both lookups
 * to commands. Each lookup shows a progress indicator while it works and, on success, calls
 * VoltarTelaAnterior, which packs endereco, latitude and longitude into the parameters of a back
 * navigation. Latitude and Longitude are static, so values set by a postal code lookup stay on the
 * class and are sent again by a later GPS lookup, which does not set them.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Beldator.Helpers;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Services;
using Beldator.Utils;
using Xamarin.Forms;

namespace Beldator.ViewModels
{
    public class InserirEnderecoPageViewModel : BindableBase, INavigatedAware
    {
        readonly INavigationService _navigationService;
        readonly IGps _gps;
        readonly IPageDialogService _pageDialog;
        readonly IProgress _progress;
        private string endereco;
        private string cep;
        private bool entryIsEnabled;
        private static string latitude;
        private static string longitude;
        public ICommand UsarLocalizacaoCommand { get; set; }
        public ICommand BuscarCepCommand { get; set; }

        public string Endereco
        {
            get => endereco;
            set
            {
                endereco = value;
                RaisePropertyChanged(nameof(Endereco));
            }
        }
        public string Cep
        {
            get => cep;
            set
            {
                cep = value;
                RaisePropertyChanged(nameof(Cep));
            }
        }
        public bool EntryIsEnabled
        {
            get => entryIsEnabled;
            set
            {
                entryIsEnabled = value;
                RaisePropertyChanged(nameof(EntryIsEnabled));
            }
        }
        public static string Latitude { get => latitude; set => latitude = value; }
        public static string Longitude { get => longitude; set => longitude = value; }
        public InserirEnderecoPageViewModel(INavigationService navigationService, IGps gps
            , IPageDialogService pageDialog
            , IProgress progress)
        {
            _navigationService = navigationService;
            _gps = gps;
            _pageDialog = pageDialog;
            _progress = progress;
            // Starts false, and nothing else in this class changes it; bound views receive it
            // through change notification.
            EntryIsEnabled = false;
            UsarLocalizacaoCommand = new Command(BuscarLocalizacaoPorGps);
            BuscarCepCommand = new Command(ConsultarPorCep);
        }

        /// <summary>
        /// Gets the device position through LocationUtil, then reads the address from the static
        /// LocationUtil.Endereco after PegarPosicao completes.
        /// </summary>
        public async void BuscarLocalizacaoPorGps()
        {
            try
            {
                _progress.Show("Carregando");
                var location = new LocationUtil();
                await location.PegarPosicao();
                // Assigns the backing field rather than the property, so no change notification is
                // raised. VoltarTelaAnterior still sees the new value because the Endereco getter
                // returns this field.
                endereco = LocationUtil.Endereco;
                _progress.Hide();
                VoltarTelaAnterior();
            }
            catch (Exception e)
            {
                // On failure the page does not go back.
                Crashes.TrackError(e);
                _progress.Hide();
                await _pageDialog.DisplayAlertAsync("Ops.. ", "Não foi possivel determinar seu endereco", "OK");
            }
        }

        /// <summary>
        /// Geocodes the postal code in Cep through ApiService and, when there is a result, stores
        /// the street part of the first result and its coordinates before returning to the previous
        /// page.
        /// </summary>
        private async void ConsultarPorCep()
        {
            ApiService api = new ApiService();
            _progress.Show("Carregando");
            try
            {
                // The postal code is concatenated unencoded into the query string; an empty Cep still
                // sends the request. The service's address comes from the settings, Google's by default.
                Endereco endereco = await api.GetResponse<Endereco>(Settings.AppSettings.GetValueOrDefault("GeocodingUrl", "https://maps.googleapis.com/") + "maps/api/geocode/json?components=postal_code:" + Cep + "&key=YOUR_GOOGLE_MAPS_API_KEY");

                // With zero results nothing is assigned, and control falls through to hide the
                // progress and go back with whatever Endereco already held. A null Results list
                // throws into the catch instead.
                if (endereco.Results.Count > 0)
                {
                    var firstElement = endereco.Results.FirstOrDefault();
                    // Only the text before the first hyphen is kept. A Logradouro of "Rua A -
                    // Centro" yields "Rua A " with its trailing space, and a value without a
                    // hyphen is kept whole.
                    string[] str = firstElement.Logradouro.Split('-');

                    Endereco = str.FirstOrDefault();
                    // Also written to the static LocationUtil.Endereco, so any code reading that
                    // shared value sees this result too.
                    LocationUtil.Endereco = Endereco;
                    // These static coordinates are what VoltarTelaAnterior sends back to the
                    // previous page.
                    Latitude = firstElement.Local.Localizacao.Latitude;
                    Longitude = firstElement.Local.Localizacao.Longitude;
                }
            }
            catch (Exception e)
            {
                // A failed lookup, or an answer without results, stays on this page.
                Crashes.TrackError(e);
                _progress.Hide();
                await _pageDialog.DisplayAlertAsync("Ops.. ", "Não foi possivel determinar seu endereco", "OK");
                return;
            }
            _progress.Hide();
            VoltarTelaAnterior();
        }

        /// <summary>
        /// Goes back one page. The three values are added only when Endereco is non-null, so a null
        /// address sends an empty parameter set. Latitude and Longitude can still be null with an
        /// address set, as after a GPS lookup with no earlier postal code lookup.
        /// </summary>
        public async void VoltarTelaAnterior()
        {
            var parameters = new NavigationParameters();
            if (Endereco != null)
            {
                parameters.Add("longitude", Longitude);
                parameters.Add("latitude", Latitude);
                parameters.Add("endereco", Endereco);
            }
            await _navigationService.GoBackAsync(parameters,
                animated: true);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Prefills the address from the "Endereco" key on arrival. The cast is a plain reference
        /// cast, so a non-string value under that key throws.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            this.Endereco = (string)parameters["Endereco"];
        }



    }
}
