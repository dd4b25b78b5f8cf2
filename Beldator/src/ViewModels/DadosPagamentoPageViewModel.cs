/*
 * Collects payment and delivery data for an order passed in from the quote details popup, then
 * completes the purchase. On arrival it fills name, phone and address from the customer record
 * saved under Clientes/<player ID>. Finishing only works while IsChecked is true. It copies the
 * screen fields into Pedido, validates them, posts the order under Concluidos/<pharmacy key>,
 * replaces the saved customer record, deletes pending orders and opens the confirmation page.
 */
using Firebase.Xamarin.Database.Query;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Microsoft.AppCenter.Analytics;
using Beldator.Interfaces;
using Beldator.Models;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Beldator.Views;

namespace Beldator.ViewModels
{
	public class DadosPagamentoPageViewModel : BindableBase, INavigationAware
	{
		private readonly INavigationService _navigationService;
        private readonly IProgress _progress;
        private readonly IPageDialogService _pageDialog;

        private Orcamento orcamento;
        /// <summary>
        /// Starts with an empty order so bindings and PagamentoCommand have an object before
        /// OnNavigatedTo replaces it with the one passed in.
        /// </summary>
        private Pedidos pedido = new Pedidos();
        private bool isChecked;
        private bool cupomIsValid;
        private ObservableCollection<CupomDesconto> listCupons;
        private bool stackIsEnabled;
        private Color stackColor;
        private bool stackCupomIsVisible;
        private bool frameCupomIsVisible;
        private bool frameDinheiroIsVisible;
        private string _telefone;
        private string rua;
        private string numero;
        private string cupomDesconto;

        public ICommand FinalizarCommand { get; set; }
        public ICommand CupomCommand { get; set; }
        public ICommand ValidarCupomCommand { get; set; }
        /// <summary>
        /// Builds a new Command on every read. Its parameter is the payment type string, and only
        /// "DINHEIRO" shows the cash frame. The command does nothing while Pedido is null.
        /// </summary>
        public ICommand PagamentoCommand
        {
            get
            {
                return new Command((e) =>
                {
                    if (Pedido == null)
                        return;

                    Pedido.TipoPagamento = (string)e;

                    if (Pedido.TipoPagamento.Equals("DINHEIRO"))
                    {
                        FrameDinheiroIsVisible = true;
                    }
                    else
                    {
                        FrameDinheiroIsVisible = false;
                    }
                });
            }
        }

        public Orcamento Orcamento
        {
            get { return orcamento; }
            set
            {
                orcamento = value;
                RaisePropertyChanged("Orcamento");
            }
        }

        public Pedidos Pedido
        {
            get { return pedido; }
            set
            {
                pedido = value;
                RaisePropertyChanged("Pedido");
            }
        }

        /// <summary>
        /// Also drives the finish area: true makes it green (#2dc66a) and enabled, and false makes
        /// it LightGray and disabled. FinalizarCompra itself does nothing while this is false.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
                if (IsChecked)
                {
                    StackColor = Color.FromHex("#2dc66a");
                    StackIsEnabled = true;
                }
                else
                {
                    StackColor = Color.LightGray;
                    StackIsEnabled = false;
                }
            }
        }

        public bool CupomIsValid
        {
            get { return cupomIsValid; }
            set
            {
                cupomIsValid = value;
                RaisePropertyChanged("CupomIsValid");
            }
        }

        public ObservableCollection<CupomDesconto> ListCupons
        {
            get { return listCupons; }
            set
            {
                listCupons = value;
                RaisePropertyChanged("ListCupons");
            }
        }

        public bool StackIsEnabled
        {
            get { return stackIsEnabled; }
            set
            {
                stackIsEnabled = value;
                RaisePropertyChanged("StackIsEnabled");
            }
        }

        public Color StackColor
        {
            get { return stackColor; }
            set
            {
                stackColor = value;
                RaisePropertyChanged("StackColor");
            }
        }

        public bool StackCupomIsVisible
        {
            get { return stackCupomIsVisible; }
            set
            {
                stackCupomIsVisible = value;
                RaisePropertyChanged("StackCupomIsVisible");
            }
        }

        public bool FrameCupomIsVisible
        {
            get { return frameCupomIsVisible; }
            set
            {
                frameCupomIsVisible = value;
                RaisePropertyChanged("FrameCupomIsVisible");
            }
        }

        public bool FrameDinheiroIsVisible
        {
            get { return frameDinheiroIsVisible; }
            set
            {
                frameDinheiroIsVisible = value;
                RaisePropertyChanged("FrameDinheiroIsVisible");
            }
        }

        /// <summary>
        /// Formats on read and writes the result back to the field without a change notification.
        /// An 8-character value without "(" becomes, for example, "12345678" to "(12)3456-78". A
        /// 14-character value is stripped of brackets and dash and rebuilt, so "(11)98765-4321"
        /// comes back unchanged. Anything longer is cut to 14 characters, and null stays null.
        /// </summary>
        public string Telefone
        {
            get
            {
                if (_telefone?.Length == 8)
                {
                    if (_telefone?.Contains("(") == false)
                    {
                        _telefone = _telefone.Insert(0, "(")
                                             .Insert(3, ")")
                                             .Insert(8, "-");
                    }
                }
                if (_telefone?.Length == 14)
                {
                    _telefone = _telefone.Replace("(", "")
                             .Replace(")", "")
                             .Replace("-", "");

                    _telefone = _telefone.Insert(0, "(")
                                         .Insert(3, ")")
                                         .Insert(9, "-");
                }
                if (_telefone?.Length > 14)
                {
                    _telefone = _telefone.Remove(14);
                }
                return _telefone;
            }
            set
            {
                _telefone = value;
                RaisePropertyChanged("Telefone");
            }
        }

        public string Rua
        {
            get { return rua; }
            set
            {
                rua = value;
                RaisePropertyChanged("Rua");
            }
        }

        public string Numero
        {
            get { return numero; }
            set
            {
                numero = value;
                RaisePropertyChanged("Numero");
            }
        }

        public string CupomDesconto
        {
            get { return cupomDesconto; }
            set
            {
                cupomDesconto = value;
                RaisePropertyChanged("CupomDesconto");
            }
        }


        /// <summary>
        /// InicializarComponentes runs first, so the finish area starts disabled before any binding
        /// reads it.
        /// </summary>
        public DadosPagamentoPageViewModel(INavigationService navigationService, IProgress progress, IPageDialogService pageDialog)
        {
            _navigationService = navigationService;
            _progress = progress;
            _pageDialog = pageDialog;

            InicializarComponentes();

            FinalizarCommand = new Command(FinalizarCompra);
            
        }

        #region métodos

        /// <summary>
        /// Initial state: terms unchecked, finish area gray and disabled, and the cash frame
        /// hidden.
        /// </summary>
        private void InicializarComponentes()      // inicializar os componentes
        {
            IsChecked = false;
            StackColor = Color.LightGray;
            StackIsEnabled = false;
            FrameDinheiroIsVisible = false;
        }

        /// <summary>
        /// Async void because it is the command handler. The field copy happens before validation,
        /// so ValidarCampos checks the formatted Telefone and the values now stored in InfoCliente.
        /// </summary>
        private async void FinalizarCompra()    // Finalizar a compra, salvando o cliente e o pedido na database
        {
            if (IsChecked)
            {
                _progress.Show("Aguarde Estamos finalizando sua compra");
                PegarDados();
                if (ValidarCampos())
                {
                    try
                    {
                        // Posts under the pharmacy's key taken from the order. Unlike the later
                        // writes, the customer record is not touched if this post fails.
                        await FirebaseService.firebase
                                  .Child(string.Format("Concluidos/" + "{0}", Pedido.DrogariaKey))
                                  .PostAsync(Pedido);

                        // Deleting before posting leaves only one record under Clientes/<player
                        // ID>. OnNavigatedTo relies on that when it reads the first child.
                        await FirebaseService.firebase
                        .Child(string.Format("Clientes/{0}", OneSignalUtil.PlayerID))
                        .DeleteAsync();

                        await FirebaseService.firebase
                                  .Child(string.Format("Clientes/" + "{0}", OneSignalUtil.PlayerID))
                                  .PostAsync(pedido.InfoCliente, true);
                        
                        // Clears the pending orders of this device once the purchase is stored.
                        await new Pedidos().DeletePedidosAsync();

                        // The navigation is not awaited, so the analytics event is recorded while
                        // the page change is still in progress.
                        IrPedidoConcluido();    // vai para a tela de pedido concluido 
                        Analytics.TrackEvent("Compra realizada");
                    }
                    catch (Exception e)
                    {
                        // The user stays here and can finish again.
                        Crashes.TrackError(e);
                        _progress.Hide();
                        await _pageDialog.DisplayAlertAsync("Ops...", "Ocorreu um erro inesperado. tente novamente mais tarde", "Ok");
                    }
                }

                // Runs on every path once IsChecked is true, including after validation fails and
                // after the catch has already hidden the indicator.
                _progress.Hide();
            }
        }

        private void IrPedidoConcluido()
        {
            // The confirmation page receives the delivery time under the key "tempo".
            NavigationParameters parameters = new NavigationParameters
            {
                { "tempo", Pedido.TempoEntrega }
            };

            _navigationService.NavigateAsync("//NavigationPage/PedidoConcluidoPage", parameters);
        }       // vai para a tela de pedido concluido 

        /// <summary>
        /// Checks the payment type first and then the street, number, name and phone, and stops at
        /// the first failure. The alerts are not awaited, so false returns while the dialog is
        /// still opening. Reading InfoCliente.Nome depends on OnNavigatedTo having created
        /// InfoCliente.
        /// </summary>
        private bool ValidarCampos()
        {

            if (string.IsNullOrEmpty(Pedido?.TipoPagamento))
            {
                _pageDialog.DisplayAlertAsync("Tipo de pagamento vazio", "Selecione um tipo de pagamento para continuar", "OK");
                return false;
            }
            else if (string.IsNullOrEmpty(Rua) ||
                     string.IsNullOrEmpty(Numero) ||
                     string.IsNullOrEmpty(Pedido.InfoCliente.Nome) ||
                     string.IsNullOrEmpty(Telefone))
            {
                _pageDialog.DisplayAlertAsync("Campo obrigatório vazio", "Preencha os campos obrigatório para continuar", "OK");
                return false;
            }
            return true;
        }	// valida os campos

        /// <summary>
        /// Copies the bound fields into the order. Logradouro joins street, number and complement
        /// with commas, for example "Rua A,10," when there is no complement. Localidade gets a
        /// fixed label followed by the device-detected address. An exception here is only reported,
        /// and FinalizarCompra goes on to validation.
        /// </summary>
        private void PegarDados()
        {
            try
            {
                Pedido.InfoCliente.Rua = Rua;
                Pedido.InfoCliente.Complemento = Pedido.EnderecoInformado.Complemento;
                pedido.InfoCliente.Numero = Numero;
                Pedido.InfoCliente.Telefone = Telefone;

                Pedido.EnderecoInformado.Logradouro = Rua + "," + Numero + "," + Pedido?.EnderecoInformado?.Complemento;
                Pedido.EnderecoInformado.Localidade = "Localização de onde o cliente fez o pedido: " + LocationUtil.Endereco;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }       // pega as informacoes que estao na tela

        #endregion

        #region cicloDeVida

        public void OnNavigatedFrom(NavigationParameters parameters)
		{

		}

		public void OnNavigatedTo(NavigationParameters parameters)
		{
            // Expects the order under "pedido". EnderecoInformado and InfoCliente are created when
            // missing because PegarDados and ValidarCampos write to them and read from them.
            Pedido = (Pedidos)parameters["pedido"];

            if (Pedido.EnderecoInformado == null)
            {
				Pedido.EnderecoInformado = new Endereco();				
			}

            if (Pedido.InfoCliente == null)
            {
                Pedido.InfoCliente = new Cliente();
            }
            // Raised again so the fields bound through these new objects follow them.
            RaisePropertyChanged("Pedido");

            // Runs off the UI thread and is not awaited. The fallback street below is usually set
            // first and is then overwritten by a saved street when one exists. The setters and
            // progress calls here are made from that background thread.
            Task.Run(async () =>        // pega as informações do cliente caso ele já tiver enviado antes
            {
                try
                {
                    _progress.Show("Carregando");
                    var result = await FirebaseService.firebase
                                                      .Child(string.Format("Clientes/{0}", OneSignalUtil.PlayerID))
                                                      .OnceAsync<Cliente>();

                    var cliente = result?.FirstOrDefault()?.Object;

                    // Returning here still runs the finally block, so the progress indicator is
                    // hidden.
                    if (cliente == null)
                        return;

                    // A saved record without a phone gives an empty string. The name is copied
                    // even when it is null.
                    Telefone = cliente?.Telefone ?? "";
                    Pedido.InfoCliente.Nome = cliente?.Nome;

                    // Street, number and complement are restored together, and only when the saved
                    // street is not empty.
                    if (!string.IsNullOrEmpty(cliente?.Rua))
                    {
                        Rua = cliente?.Rua;
                        Numero = cliente?.Numero;
                        Pedido.EnderecoInformado.Complemento = cliente?.Complemento;
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    _progress.Hide();
                    Analytics.TrackEvent("Erro buscando cliente" + e.Message);
                }
                finally
                {
                    _progress.Hide();
                }
            });

			// Falls back to the device-detected address when no street is known yet.
			if (string.IsNullOrEmpty(Rua))
			{
				Rua = LocationUtil.Endereco;
            }
		}

		public void OnNavigatingTo(NavigationParameters parameters)
		{

		}

        #endregion
    }
}
