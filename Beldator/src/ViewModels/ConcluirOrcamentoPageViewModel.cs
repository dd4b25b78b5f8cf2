/*
 * Sends a quote request, either a list of medicines or a list of prescriptions received through
 * navigation, to every nearby partner pharmacy. Confirming runs VerificarPedidos. If orders are
 * already active, the user either discards them through ApagarOrcamentos or goes to the existing
 * list. Otherwise AguardarOrcamento runs: it ensures a OneSignal player ID, builds the Orcamento,
 * and collects pharmacy keys into ListKeyOrcamento. It then uploads pending photos, posts one copy
 * under OrcamentoSolicitado for each key, and moves to the waiting page. The tipo field, set in
 * OnNavigatedTo, chooses which list is sent.
 */
using Firebase.Xamarin.Database.Query;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Microsoft.AppCenter.Analytics;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Beldator.ViewModels;

namespace Beldator.ViewModels
{
	public class ConcluirOrcamentoPageViewModel : BindableBase, INavigationAware
	{
		private readonly INavigationService _navigationService;
        private readonly IProgress _progress;
        private readonly IGps _gps;
        private readonly IPageDialogService _pageDialog;
        private string endereco;
        /// <summary>
        /// Static, so the coordinates are shared by every instance of this view model and keep
        /// their values when the page is created again.
        /// </summary>
        private static string latitude;
        private static string longitude;
        private ObservableCollection<string> listKeyOrcamento;
        private Orcamento orcamento;
        private Drogarias drogaria;
        private ObservableCollection<Remedios> listRemedios;
        private ObservableCollection<Receita> listReceitas;

        public ICommand TrocarEnderecoCommand { get; set; }
        public ICommand ConcluirOrcamentoCommand { get; set; }
        public ICommand MaisRemediosCommand { get; set; }

        #region proprieds

        /// <summary>
        /// Holds "remedios" or "receitas" only after OnNavigatedTo received the matching parameter.
        /// If neither was passed it stays null, and the tipo.Equals call in AguardarOrcamento
        /// throws into that method's catch, which shows the generic error alert.
        /// </summary>
        private string tipo { get; set; }
        public string Endereco
		{
			get { return endereco; }
			set
			{
				endereco = value;
				RaisePropertyChanged( "Endereco" );
			}
		}

		public static string Latitude
		{
			get { return latitude; }
			set { latitude = value; }
		}

		public static string Longitude
		{
			get { return longitude; }
			set { longitude = value; }
		}

        /// <summary>
        /// The setter raises no change notification. The collection is rebuilt on every send by
        /// BuscarDrogariasProximas.
        /// </summary>
        public ObservableCollection<string> ListKeyOrcamento
        {
            get { return listKeyOrcamento; }
            set { listKeyOrcamento = value; }
        }

		public Orcamento Orcamento {
			get { return orcamento; }
			set {
				orcamento = value;
				RaisePropertyChanged( "Orcamento" );
			}
		}

		public Drogarias Drogaria {
			get { return drogaria; }
			set {
				drogaria = value;
				RaisePropertyChanged( "Drogaria" );
			}
		}

		public ObservableCollection<Remedios> ListRemedios {
			get { return listRemedios; }
			set {
				listRemedios = value;
				RaisePropertyChanged( "ListRemedios" );
			}
		}
		public ObservableCollection<Receita> ListReceitas {
			get { return listReceitas; }
			set {
				listReceitas = value;
				RaisePropertyChanged( "ListReceitas" );
			}
		}

        #endregion

        public ConcluirOrcamentoPageViewModel( INavigationService navigationService, IProgress progress, IPageDialogService pageDialog, IGps gps )
		{
			_navigationService = navigationService;
            _progress = progress;
            _pageDialog = pageDialog;
            _gps = gps;

			TrocarEnderecoCommand = new Command( TrocarEndereco );
            // Confirming does not send directly: VerificarPedidos first checks for orders that are
            // already active.
            ConcluirOrcamentoCommand = new Command( VerificarPedidos );
			MaisRemediosCommand = new Command( VoltarPagina );

			// Only the medicine list gets an empty default. ListReceitas stays null until a
			// "receitas" parameter arrives.
			ListRemedios = new ObservableCollection<Remedios>();
		}

        #region methods

        private void TrocarEndereco()
        {
            // The current address goes out under the key "Endereco", while this page reads its
            // address back under "endereco".
            NavigationParameters parameters = new NavigationParameters
            {
                {"Endereco", Endereco }
            };

            _navigationService.NavigateAsync("InserirEnderecoPage", parameters);
        }

        /// <summary>
        /// Rebuilds ListKeyOrcamento from the KeyOrcamento of each pharmacy found, treating a null
        /// result as none. For example, three pharmacies give three keys and true, and none gives
        /// an empty list and false.
        /// </summary>
        private async Task<bool> BuscarDrogariasProximas()
        {
            ListKeyOrcamento = new ObservableCollection<string>();
            var getDrogarias = await new Drogarias().BuscarDrogariasProximas();

            if (getDrogarias == null)
                getDrogarias = new ObservableCollection<Drogarias>();

            foreach (var item in getDrogarias)
            {
                ListKeyOrcamento.Add(item.KeyOrcamento);
            }

            return getDrogarias.Any();
        }

        private async Task AguardarOrcamento()
        {
            try
            {
                _progress.Show("Estamos enviando seu pedido para as drogarias");

                // Asks OneSignal for the ID once more if it is missing. If it is still empty, the
                // exception below ends in the catch with a crash report and the generic alert.
                if (string.IsNullOrEmpty(OneSignalUtil.PlayerID))
                {
                    OneSignalUtil.GetPlayerID();
                }

                if (string.IsNullOrEmpty(OneSignalUtil.PlayerID))
                {
                    _progress.Hide();
                    throw new Exception("Device sem player ID");
                }

                // Localidade takes the static LocationUtil.Endereco, not this page's Endereco
                // property.
                Orcamento = new Orcamento()
                {
                    PlayerID = OneSignalUtil.PlayerID,
                    Localidade = LocationUtil.Endereco,
                };

                // Leaves before any photo upload or post, with the progress indicator already
                // hidden.
                if (!await BuscarDrogariasProximas())
                {
                    _progress.Hide();
                    await _pageDialog.DisplayAlertAsync("Sem drogarias próximas", "Não há drogarias parceiras próximas", "OK");
                    return;
                }

                // The two branches are separate ifs, but tipo holds a single value, so at most one
                // of them runs.
                if (tipo.Equals("remedios"))
                {
                    foreach (var item in ListRemedios)
                    {
                        // Only items that still have a stream are uploaded. Items uploaded by an
                        // earlier attempt keep the FotoString they already have.
                        if (item.FotoStream != null)
                        {
                            item.FotoString = await FirebaseService.FirebaseStorageImage(item.FotoStream);    // trasnforma a foto em imagem string
                        }

                        item.Foto = null;   // depois que salvar limpa para não interferir no orçamento
                        item.FotoStream = null; // depois que salvar limpa para não interferir no orçamento
                    }

                    Orcamento.ListaRemedios = ListRemedios;

                    // The same Orcamento object is posted once under each pharmacy's key. If one
                    // post fails, the posts already made stay in place and control goes to the
                    // catch.
                    foreach (var item in ListKeyOrcamento)
                    {
                        await FirebaseService.firebase
                      .Child(string.Format("OrcamentoSolicitado/" + "{0}", item))
                      .WithAuth(FirebaseService.AuthToken)
                      .PostAsync(Orcamento);      // envia o orçamento para o firebase
                    }

                    Analytics.TrackEvent("Pedido feito", new Dictionary<string, string>
                    {
                        {"Pedido", "Remedio" }
                    });

                }
                if (tipo.Equals("receitas"))
                {
                    foreach (var item in ListReceitas)
                    {
                        // As in the medicine branch, a photo already uploaded by an earlier try has
                        // no stream left and keeps its FotoString.
                        if (item.FotoStream != null)
                        {
                            item.FotoString = await FirebaseService.FirebaseStorageImage(item.FotoStream); // trasnforma a foto em imagem string
                        }

                        item.Foto = null;   // depois que salvar limpa para não interferir no orçamento 
                        item.FotoStream = null; // depois que salvar limpa para não interferir no orçamento
                    }

                    Orcamento.ListaReceitas = ListReceitas;

                    foreach (var item in ListKeyOrcamento)
                    {
                        await FirebaseService.firebase
                      .Child(string.Format("OrcamentoSolicitado/" + "{0}", item))
                      .WithAuth(FirebaseService.AuthToken)
                      .PostAsync(Orcamento);      // envia o orçamento para o firebase
                    }

                    Analytics.TrackEvent("Pedido feito", new Dictionary<string, string>
                    {
                        {"Pedido", "Receita" }
                    });

                }

                // Reached by the medicine branch and the prescription branch. The waiting page
                // then polls for active orders.
                _progress.Hide();
                await _navigationService.NavigateAsync("AguardarOrcamentoPage");
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                await _pageDialog.DisplayAlertAsync("Ops...", "Ocorreu um erro inesperado. tente novamente mais tarde", "Ok");
                _progress.Hide();
            }
        }

        /// <summary>
        /// Async void because it is the command handler. The progress indicator is shown again
        /// while the chosen action runs and hidden at the end, including after AguardarOrcamento
        /// has already hidden it.
        /// </summary>
        private async void VerificarPedidos()
        {
            _progress.Show("Carregando");
            if (await new Pedidos().PedidosAtivosAsync())
            {
                _progress.Hide();
                // True is the first button, "Ver este orçamento". It discards the earlier orders
                // and sends this one, while false opens the existing quote list.
                bool resposta = await _pageDialog.DisplayAlertAsync("Orcamentos em andamento", "Você já tinha feito um orçamento anterior a este. Deseja ir para o orçamento anterior ou seguir com este novo orçamento?", "Ver este orçamento", "Ver orçamento anterior");
                _progress.Show("Carregando");
                if (resposta)
                {
                    await ApagarOrcamentos();
                }
                else
                {
                    await _navigationService.NavigateAsync("ListaOrcamentosPage");
                }
            }
            else
            {
                await AguardarOrcamento();
            }
            _progress.Hide();
        }

        /// <summary>
        /// Deletes the active orders before sending, so the new request replaces them rather than
        /// joining them.
        /// </summary>
        private async Task ApagarOrcamentos()
        {
            await new Pedidos().DeletePedidosAsync();
            await AguardarOrcamento();
        }

        private void VoltarPagina()
        {
            // Hands the address back under "endereco" so the previous page keeps it.
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("endereco", Endereco);
            _navigationService.GoBackAsync(parameters);
        }

        #endregion

        #region cicloDeVida

        public void OnNavigatedFrom(NavigationParameters parameters)
		{

		}
		public void OnNavigatedTo(NavigationParameters parameters)
        {
            // If both keys are present, the medicine list wins.
            if (parameters.ContainsKey("remedios"))
            {
                ListRemedios = (ObservableCollection<Remedios>)parameters["remedios"];
                tipo = "remedios";
            }
            else if (parameters.ContainsKey("receitas"))
            {
                ListReceitas = (ObservableCollection<Receita>)parameters["receitas"];
                tipo = "receitas";
            }

            Endereco = (string)parameters["endereco"];

			// Executing a Command with an async lambda does not wait for it. This method goes on
			// to the coordinates before the address lookup finishes, and lookup errors are handled
			// inside the lambda.
			new Command( async ()=> { 
                try
                {
                    if (Endereco == null)
                    {
                        await new LocationUtil().PegarEndereco();
                        Endereco = LocationUtil.Endereco;
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    await _pageDialog.DisplayAlertAsync("Ops.. ", "Não foi possivel determinar seu endereco", "OK");
                }
                    
			} ).Execute(null);

			// Essa latitude e longitude é passada quando o usuario tem que digitar o endereco, pois aqui salva as coordenadas digitadas
			if (parameters.ContainsKey( "latitude" ))
			{
				Latitude = (string)parameters["latitude"];
			}
			if (parameters.ContainsKey( "longitude" ))
			{
				Longitude = (string)parameters["longitude"];
			}
		}

		/// <summary>
		/// Prism calls this before OnNavigatedTo, so the address read, the lookup when the address
		/// is null and the coordinate copy all run twice per arrival. Two lookups can overlap.
		/// </summary>
		public void OnNavigatingTo(NavigationParameters parameters)
		{
            Endereco = (string)parameters["endereco"];

            new Command(async () => {
                try
                {
                    if (Endereco == null)
                    {
                        await new LocationUtil().PegarEndereco();
                        Endereco = LocationUtil.Endereco;
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    await _pageDialog.DisplayAlertAsync("Ops.. ", "Não foi possivel determinar seu endereco", "OK");
                }

            }).Execute(null);

            if (parameters.ContainsKey("latitude"))
            {
                Latitude = (string)parameters["latitude"];
            }
            if (parameters.ContainsKey("longitude"))
            {
                Longitude = (string)parameters["longitude"];
            }
        }

        #endregion

    }
}
