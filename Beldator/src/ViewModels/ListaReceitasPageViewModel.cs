/*
 * Collects prescription photos for a quote. Construction opens the camera at once through
 * NovaReceitaCommand and queues a GPS address lookup. Each photo becomes a Receita appended to
 * ListReceitas, which enables and recolors the stack. InserirEnderecoPage can replace the address;
 * its back navigation delivers endereco, latitude and longitude to OnNavigatedTo.
 * ConcluirOrcamentoCommand forwards these values with the photos to ConcluirOrcamentoPage, and
 * Latitude and Longitude are static, shared by every instance of this class.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Beldator.ViewModels
{
    public class ListaReceitasPageViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialog;
        readonly IGps _gps;
        readonly IProgress _progress;
        private string endereco;
        private static string latitude;
        private static string longitude;
        private Receita receita;
        private ObservableCollection<Receita> listReceitas;
        private bool stackIsEnabled;
        private Color stackColor;


        /// <summary>
        /// Opens the address page without awaiting it; the chosen address comes back through
        /// OnNavigatedTo.
        /// </summary>
        public ICommand TrocarEnderecoCommand
        {
            get => new DelegateCommand(() =>
            _navigationService.NavigateAsync("InserirEnderecoPage"));
        }
        /// <summary>
        /// The endereco entry is always added, even when null; the coordinate entries are added
        /// only when Latitude is non-null. The photo list travels under "receitas".
        /// </summary>
        public ICommand ConcluirOrcamentoCommand
        {
            get => new DelegateCommand(async () =>
            {
                var navigationParams = new NavigationParameters();

                navigationParams.Add("endereco", Endereco);
                if (Latitude != null)
                {
                    navigationParams.Add("latitude", Latitude);
                }
                if (Latitude != null)
                {
                    navigationParams.Add("longitude", Longitude);
                }
                navigationParams.Add("receitas", ListReceitas);

                await _navigationService.NavigateAsync("ConcluirOrcamentoPage", navigationParams);
            });
        }
        public ICommand NovaReceitaCommand
        {
            get => new DelegateCommand(async () =>
            {
                // A new Receita replaces the property before the camera opens. A null media file
                // therefore leaves an empty Receita in the property but adds nothing to the list.
                Receita = new Receita();
                try
                {
                    var mediaFile = await FotoUtil.TirarFoto();

                    if (mediaFile != null)
                    {
                        // FotoStream holds the stream from GetStream, while Foto loads the image
                        // from the file path, independently of that stream.
                        Receita.FotoStream = mediaFile.GetStream();
                        Receita.Foto = ImageSource.FromFile(mediaFile.Path);

                        ListReceitas.Add(Receita);
                        // Always true right after Add. The stack is enabled by the first photo,
                        // and nothing in this class disables it again.
                        if (ListReceitas.Count > 0)
                        {
                            StackColor = Color.FromHex("#2dc66a");
                            StackIsEnabled = true;
                        }
                    }

                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    // An exception whose message is the text "null" skips the alert. Every failure
                    // still leaves the page and hides the progress indicator.
                    if (e.Message != "null")
                    {
                        await _pageDialog.DisplayAlertAsync("Ops", e.Message, "OK");
                    }
                    await _navigationService.GoBackAsync();
                    _progress.Hide();
                    return;
                }
            });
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
        public Receita Receita
        {
            get => receita;
            set
            {
                receita = value;
                RaisePropertyChanged(nameof(Receita));
            }
        }
        public ObservableCollection<Receita> ListReceitas
        {
            get => listReceitas;
            set
            {
                listReceitas = value;
                RaisePropertyChanged(nameof(ListReceitas));
            }
        }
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

        public ListaReceitasPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialog,
            IGps gps,
            IProgress progress)
        {
            _navigationService = navigationService;
            _pageDialog = pageDialog;
            _gps = gps;
            _progress = progress;
            // The list must exist before NovaReceitaCommand runs below, because that command
            // appends to it.
            ListReceitas = new ObservableCollection<Receita>();
            StackIsEnabled = false;
            StackColor = Color.LightGray;

            NovaReceitaCommand.Execute(null);
            // GPS lookup starts on the main thread, which sets Endereco and the progress indicator.
            Device.BeginInvokeOnMainThread(() =>
            BuscarLocalizacaoPorGps());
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
                var resultado = await location.PegarEndereco();

                Endereco = resultado;

            }
            catch
            {
                _progress.Hide();
                return;
            }
            _progress.Hide();
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Arrivals from InserirEnderecoPage land here. Coordinates are overwritten each time with
        /// whatever the parameters hold, while Endereco changes only for a non-empty value.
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
