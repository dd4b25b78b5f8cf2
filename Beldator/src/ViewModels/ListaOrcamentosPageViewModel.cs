/*
 * Shows the saved quote orders and lets the user open one, delete one, or delete all. The
 * constructor loads the list at once and reloads it whenever a "Pedido" message arrives through
 * MessagingCenter. BuscarPedidos replaces ListPedidos, whose setter derives IsResponding from the
 * item count. Choosing an item sets PedidoSelecionado, whose setter opens a detail popup for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Beldator.Models;
using Beldator.Utils;
using Xamarin.Forms;
using Prism.Services;

namespace Beldator.ViewModels
{
    public class ListaOrcamentosPageViewModel : BindableBase
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialogService;
        private bool _isRunning;
        private Pedidos pedidoSelecionado;
        private ObservableCollection<Pedidos> listPedidos;
        private bool _isResponding;

        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                RaisePropertyChanged(nameof(IsRunning));
            }
        }
        /// <summary>
        /// Built anew on each read. After confirmation, all orders are deleted and the app
        /// navigates to an absolute URI. With Prism that resets the navigation stack to MainPage,
        /// and the alert is shown after it.
        /// </summary>
        public ICommand ExcluirPedidosCommand => new DelegateCommand(async () => {
            if (await _pageDialogService.DisplayAlertAsync("Remover Pedido", "Tem certeza que deseja remover todos os pedidos?", "OK", "Cancelar"))
            {
                Pedidos pedidos = new Pedidos();
                await pedidos.DeletePedidosAsync();
                await _navigationService.NavigateAsync("//NavigationPage/MainPage");
                await _pageDialogService.DisplayAlertAsync("Pedido Removido", "", "OK");
            }
        });

        public ICommand ItemCommand
        {
            get
            {
                // The argument is cast with as; anything other than a Pedidos sets null, and the
                // popup is then skipped.
                return new Command(e =>
                {
                    PedidoSelecionado = e as Pedidos;
                });
            }
        }

        public ICommand DeletePedidoCommand
        {
            get
            {
                return new Command(async obj =>
                {
                    // Deletes only the tapped order by its Id, then goes back rather than
                    // reloading the list on this page.
                    if(await _pageDialogService.DisplayAlertAsync("Remover Orçamento", "Tem certeza que deseja remover este pedido?", "Sim", "Não")){
                        Pedidos pedidos = obj as Pedidos;
                        await pedidos.DeletePedido(pedidos.Id);
                        await _pageDialogService.DisplayAlertAsync("Orçamento Removido", "", "OK");
                        await _navigationService.GoBackAsync();
                    }
                });
            }
        }
        public DelegateCommand BuscarPedidosCommand => new DelegateCommand(BuscarPedidos);
        public Pedidos PedidoSelecionado
        {
            get => pedidoSelecionado;
            set
            {
                pedidoSelecionado = value;
                RaisePropertyChanged(nameof(PedidoSelecionado));
                // Runs on every assignment, even of the same order, so choosing an order again
                // opens its popup again.
                AbrirDetalhesPopup();
            }
        }
        public ObservableCollection<Pedidos> ListPedidos
        {
            get => listPedidos;
            set
            {
                listPedidos = value;
                RaisePropertyChanged(nameof(ListPedidos));
                // The value must be non-null because Count is read directly. Three or more orders
                // set IsResponding to false and fewer set it to true: 2 gives true, 3 gives false.
                if (listPedidos.Count >= 3)
                {
                    IsResponding = false;
                }
                else
                {
                    IsResponding = true;
                }
            }
        }
        public bool IsResponding
        {
            get => _isResponding;
            set
            {
                _isResponding = value;
                RaisePropertyChanged(nameof(IsResponding));
            }
        }
        public ListaOrcamentosPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            IsResponding = true;
            // The subscription is tied to this instance, and each Models.Message sent under the
            // "Pedido" key triggers a full reload.
            Xamarin.Forms.MessagingCenter.Subscribe<Models.Message>(this, "Pedido", (obj) =>
            {
                BuscarPedidosCommand.Execute();
            });
            BuscarPedidosCommand.Execute();
            
        }

        public async void BuscarPedidos()
        {
            // Clearing the current collection empties the bound list before the new one is
            // fetched.
            if (listPedidos != null)
            {
                listPedidos.Clear();
            }
            Pedidos pedidos = new Pedidos();
            ListPedidos = await pedidos.GetPedidosAsync();
            // An empty result leaves the page and then deletes all stored orders.
            if (ListPedidos.Count == 0)
            {
                await _navigationService.GoBackAsync();
                await pedidos.DeletePedidosAsync();
            }
            // IsRunning is only ever set to false in this class.
            IsRunning = false;
        }

        private async void AbrirDetalhesPopup()
        {
            if (pedidoSelecionado != null)
            {
                NavigationParameters popupParam = new NavigationParameters();
                popupParam.Add("pedido", PedidoSelecionado);

                await _navigationService.PushPopupPageAsync("DetalhesOrcamentoPage", popupParam);
            }
        }
    }
}
