/*
 * Builds a quote request from typed medicine names. Each medicine the user picks is appended to a
 * selected list, and a stack is enabled and recolored while that list has items. On completion,
 * quantities of zero are raised to one, up to the first "Tarja Preta" item. That item's presence
 * sends the user to the prescription photo page instead of the quote page. Address and coordinates
 * arrive through OnNavigatedTo, and the coordinates live in static properties shared by every
 * instance of this class.
 */
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Prism.Services;

namespace Beldator.ViewModels
{
    public class ListaDigitarRemediosPageViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        readonly INavigationService _navigationService;
        readonly IGps _gps;
        readonly IProgress _progress;
        readonly IPageDialogService _pageDialog;
        private Remedios remedioSelecionado;
        private Remedios remedio;
        private ObservableCollection<Remedios> listRemedios;
        private ObservableCollection<Remedios> listRemediosSelecionados;
        private string _nomeRemedio;
        private string endereco;
        private static string latitude;
        private static string longitude;
        private bool stackIsEnabled;
        private Color stackColor;

        public ICommand ConcluirOrcamentoCommand { get; set; }
        /// <summary>
        /// Setting a non-null item clears the typed name and appends the item; picking the same
        /// item twice appends it twice. Setting null only raises the notification.
        /// </summary>
        public Remedios RemedioSelecionado
        {
            get => remedioSelecionado;
            set
            {
                remedioSelecionado = value;
                RaisePropertyChanged(nameof(RemedioSelecionado));
                if (RemedioSelecionado != null)
                {
                    NomeRemedio = "";
                    ListRemediosSelecionados.Add(RemedioSelecionado);
                    StackIsEnabled = true;
                    // The enabled flag and the color change together here; DeleteRemedioCommand
                    // reverses both when the list becomes empty.
                    StackColor = Color.FromHex("#2dc66a");
                }
            }
        }
        /// <summary>
        /// A new Command is built on each read of this property. The argument is cast with as, so a
        /// non-Remedios argument becomes null, Remove finds nothing, and the removal alert is still
        /// shown.
        /// </summary>
        public ICommand DeleteRemedioCommand
        {
            get
            {
                return new Command(async obj =>
                {
                    Remedios remedioSelecionado = obj as Remedios;
                    ListRemediosSelecionados.Remove(remedioSelecionado);
                    // Only an empty list resets the stack; removing one item of several leaves it
                    // enabled.
                    if (ListRemediosSelecionados.Count == 0)
                    {
                        StackIsEnabled = false;
                        StackColor = Color.LightGray;
                    }
                    await _pageDialog.DisplayAlertAsync("Remédio removido", "", "OK");
                });
            }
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
        public ObservableCollection<Remedios> ListRemedios
        {
            get => listRemedios;
            set
            {
                listRemedios = value;
                RaisePropertyChanged(nameof(ListRemedios));
            }
        }
        /// <summary>
        /// Assigning a collection can only enable the stack, and only when the collection has
        /// items. It never disables the stack or sets its color, which is why the constructor sets
        /// both explicitly after assigning an empty list.
        /// </summary>
        public ObservableCollection<Remedios> ListRemediosSelecionados
        {
            get => listRemediosSelecionados;
            set
            {
                listRemediosSelecionados = value;
                RaisePropertyChanged(nameof(ListRemediosSelecionados));
                if (ListRemediosSelecionados != null)
                {
                    if (ListRemediosSelecionados.Count > 0)
                    {
                        StackIsEnabled = true;
                    }
                }
            }
        }
        public string NomeRemedio
        {
            get => _nomeRemedio;
            set
            {
                _nomeRemedio = value;
                RaisePropertyChanged(nameof(NomeRemedio));
            }
        }
        /// <summary>
        /// A new DelegateCommand is built on every read. Each run replaces ListRemedios with the
        /// whole result of GetRemediosAsync; NomeRemedio is not passed in.
        /// </summary>
        public ICommand PreencherAutoCompleteCommand => new DelegateCommand(PreencherAutoCompleteRemedios);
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
                RaisePropertyChanged("StackIsEnabled");
            }
        }
        public Color StackColor
        {
            get => stackColor;
            set
            {
                stackColor = value;
                RaisePropertyChanged("StackColor");
            }
        }
        public ListaDigitarRemediosPageViewModel(
            INavigationService navigationService
            , IGps gps
            , IProgress progress
            , IPageDialogService pageDialog)
        {
            _navigationService = navigationService;
            _gps = gps;
            _progress = progress;
            _pageDialog = pageDialog;
            // With an empty list the setter leaves the stack untouched, so the next two lines set
            // its initial disabled, gray state.
            ListRemediosSelecionados = new ObservableCollection<Remedios>();
            ConcluirOrcamentoCommand = new Command(SolicitarOrcamento);
            StackIsEnabled = false;
            StackColor = Color.LightGray;
            GC.Collect();
        }

        private async void PreencherAutoCompleteRemedios()
        {
            ListRemedios = await new Remedios().GetRemediosAsync();
            GC.Collect();
        }

        /// <summary>
        /// Returns true when a prescription medicine is selected. Quantities are fixed in list
        /// order, and the loop stops at the first "Tarja Preta" item. For [A q=0, B Tarja Preta
        /// q=0, C q=0], A and B become 1, the alert is shown, and C keeps 0.
        /// </summary>
        private async Task<bool> InserirValorMinimo()
        {
            foreach (var remedio in ListRemediosSelecionados)
            {
                if (remedio.Quantidade == 0)
                {
                    remedio.Quantidade = 1;
                }

                if (remedio.Tarja == "Tarja Preta")
                {
                    await _pageDialog.DisplayAlertAsync("Atenção!", "Você selecionou medicamentos que necessitam de prescrição médica. Use a opção tirar foto da receita", "OK tirar foto da receita");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The endereco entry is always added, even when null; the coordinate entries are added
        /// only when Latitude is non-null.
        /// </summary>
        private async void SolicitarOrcamento()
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
            navigationParams.Add("remedios", ListRemediosSelecionados);

            if (await InserirValorMinimo())
            {
                // This route passes no parameters, so the address, coordinates and selected
                // medicines are not carried to ListaReceitasPage.
                await _navigationService.NavigateAsync("ListaReceitasPage");
            }
            else
            {
                await _navigationService.NavigateAsync("ConcluirOrcamentoPage", navigationParams);
            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// The static coordinates are overwritten on every arrival with whatever the parameters
        /// hold. Endereco is replaced only by a non-empty value, so an empty address keeps the
        /// previous one.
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
