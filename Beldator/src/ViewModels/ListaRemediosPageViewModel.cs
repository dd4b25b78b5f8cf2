/*
 * Collects photos of medicines for a quote. The constructor opens the camera at once through
 * TirarFoto and queues a GPS address lookup. Each photo becomes a Remedios with quantity 1
 * appended to ListRemedios, which enables and recolors the stack. TrocarEndereco opens
 * InserirEnderecoPage, whose back navigation delivers endereco, latitude and longitude to
 * OnNavigatedTo. ConcluirOrcamento forwards these values with the list to ConcluirOrcamentoPage,
 * and Latitude and Longitude are static, shared by every instance of this class.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.Media.Abstractions;
using Plugin.Share;
using Prism.Services;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Utils;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Beldator.ViewModels
{
    public class ListaRemediosPageViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialog;
        readonly IGps _gps;
        readonly IProgress _progress;
        private Remedios remedio;
        private Remedios remedioSelecionado;
        private ObservableCollection<Remedios> listRemedios;
        private string endereco;
        private static string latitude;
        private static string longitude;
        private bool stackIsEnabled;
        private Color stackColor;

        public ICommand TrocarEnderecoCommand { get; set; }
        public ICommand ConcluirOrcamentoCommand { get; set; }
        public ICommand NovoRemedioCommand { get; set; }
        public ListaRemediosPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialog,
            IGps gps,
            IProgress progress)
        {
            _navigationService = navigationService;
            _pageDialog = pageDialog;
            _gps = gps;
            _progress = progress;
            TrocarEnderecoCommand = new Command(TrocarEndereco);
            ConcluirOrcamentoCommand = new Command(ConcluirOrcamento);
            NovoRemedioCommand = new Command(TirarFoto);
            // Created before TirarFoto runs below, because TirarFoto appends to this list.
            ListRemedios = new ObservableCollection<Remedios>();
            StackIsEnabled = false;
            StackColor = Color.LightGray;

            TirarFoto();
            // GPS lookup starts on the main thread, which sets Endereco and the progress indicator.
            Device.BeginInvokeOnMainThread(() =>
            BuscarLocalizacaoPorGps());

        }
        public Remedios Remedio
        {
            get => remedio;
            set
            {
                remedio = value;
                RaisePropertyChanged(nameof(Remedio));
            }
        }
        public Remedios RemedioSelecionado
        {
            get => remedioSelecionado;
            set
            {
                remedioSelecionado = value;
                RaisePropertyChanged(nameof(RemedioSelecionado));
            }
        }
        public ObservableCollection<Remedios> ListRemedios
        {
            get => listRemedios;
            set
            {
                listRemedios = value;
                RaisePropertyChanged(nameof(ListRemedios));
            }
        }
        public string Endereco
        {
            get => endereco;
            set
            {
                endereco = value;
                RaisePropertyChanged(nameof(Endereco));
            }
        }
        public static string Latitude { get => latitude; set => latitude = value; }
        public static string Longitude { get => longitude; set => longitude = value; }
        public bool StackIsEnabled
        {
            get => stackIsEnabled;
            set
            {
                stackIsEnabled = value;
                RaisePropertyChanged(nameof(StackIsEnabled));
            }
        }
        public Color StackColor
        {
            get => stackColor;
            set
            {
                stackColor = value;
                RaisePropertyChanged(nameof(StackColor));
            }
        }

        /// <summary>
        /// Each call, from the constructor or from NovoRemedioCommand, creates a new Remedio and
        /// opens the camera.
        /// </summary>
        private async void TirarFoto()
        {
            try
            {
                Remedio = new Remedios();
                var mediaFile = await FotoUtil.TirarFoto();

                // A null media file makes this call throw, so the catch below handles it like any
                // other failure and leaves the page.
                Remedio.FotoStream = mediaFile.GetStream();
                // The image source calls GetStream each time it loads, separately from the stream
                // stored in FotoStream.
                Remedio.Foto = ImageSource.FromStream(() =>
                {
                    return mediaFile.GetStream();
                });
                // Every photographed medicine starts with quantity 1, so the quote never receives
                // zero from this page.
                Remedio.Quantidade = 1;
                ListRemedios.Add(Remedio);
                // Always true right after Add. The stack is enabled by the first photo, and
                // nothing in this class disables it again.
                if (ListRemedios.Count > 0)
                {
                    StackColor = Color.FromHex("#2dc66a");
                    StackIsEnabled = true;
                }
            }
            catch (Exception e)
            {

                Crashes.TrackError(e);
                // An exception whose message is the text "null" skips the alert, but progress is
                // still hidden and the page is left.
                if (e.Message != "null")
                {
                    await _pageDialog.DisplayAlertAsync("Ops", e.Message, "OK");
                }
                _progress.Hide();
                await _navigationService.GoBackAsync();
                return;
            }
            return;
        }

        /// <summary>
        /// Any failure is swallowed: the progress is hidden and Endereco keeps its previous value.
        /// </summary>
        private async void BuscarLocalizacaoPorGps()
        {
            _progress.Show("Carregando");
            try
            {
                var location = new LocationUtil();
                var local = await location.PegarEndereco();

                Endereco = local;
            }
            catch
            {
                _progress.Hide();
                return;
            }
            _progress.Hide();
        }

        /// <summary>
        /// The navigation task is not awaited; the chosen address returns through OnNavigatedTo.
        /// </summary>
        private void TrocarEndereco()
        {
            _navigationService.NavigateAsync("InserirEnderecoPage");
        }

        private async void ConcluirOrcamento()
        {
            var navigationParams = new NavigationParameters();

            // The endereco entry is always added, even when null; the coordinate entries are added
            // only when Latitude is non-null.
            navigationParams.Add("endereco", Endereco);
            if (Latitude != null)
            {
                navigationParams.Add("latitude", Latitude);
            }
            if (Latitude != null)
            {
                navigationParams.Add("longitude", Longitude);
            }
            navigationParams.Add("remedios", ListRemedios);

            await _navigationService.NavigateAsync("ConcluirOrcamentoPage", navigationParams);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Coordinates are overwritten on every arrival with whatever the parameters hold, while
        /// Endereco changes only for a non-empty value.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            string enderecoDigitado = (string)parameters["endereco"];
            Latitude = (string)parameters["latitude"];
            Longitude = (string)parameters["longitude"];
            if (!string.IsNullOrEmpty(enderecoDigitado))
            {
                Endereco = enderecoDigitado;
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
    }
}
