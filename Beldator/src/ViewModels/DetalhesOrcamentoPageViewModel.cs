/*
 * Backs a popup that shows a pharmacy's answered order with its medicines, subtotal, delivery fee
 * and total. Removing a medicine, after the user confirms, lowers the order's medicine count and
 * SubTotal, drops the item, then rechecks whether buying is allowed and recomputes the total.
 * Buying closes the popup and passes the same Pedido, with its updated ValorTotal, to the payment
 * page.
 */
using Firebase.Xamarin.Database;
using Firebase.Xamarin.Database.Query;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Beldator.Models;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Beldator.ViewModels
{
    public class DetalhesOrcamentoPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private Pedidos pedido;
        private Remedios remedioSelecionado;
        private double subTotal;
        private double frete;
        private double valorTotal;
        private double preco;
        private bool comprarIsEnabled;

        public ICommand FecharPopupCommand { get; set; }
        public ICommand ComprarCommand { get; set; }
        /// <summary>
        /// Builds a new Command on every read. The parameter is the Remedios item, which is stored
        /// in RemedioSelecionado before RemoverRemedio reads it.
        /// </summary>
        public ICommand RemoverRemedioCommand
        {
            get
            {
                return new Command((e) =>
                {
                    RemedioSelecionado = e as Remedios;
                    RemoverRemedio();
                });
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

        public Remedios RemedioSelecionado
        {
            get { return remedioSelecionado; }
            set
            {
                remedioSelecionado = value;
                RaisePropertyChanged("RemedioSelecionado");
            }
        }

        public double SubTotal
        {
            get { return subTotal; }
            set
            {
                subTotal = value;
                RaisePropertyChanged("SubTotal");
            }
        }

        public double Frete
        {
            get { return frete; }
            set
            {
                frete = value;
                RaisePropertyChanged("Frete");
            }
        }

        public double ValorTotal
        {
            get { return valorTotal; }
            set
            {
                valorTotal = value;
                RaisePropertyChanged("ValorTotal");
            }
        }

        public double Preco
        {
            get { return preco; }
            set
            {
                preco = value;
                RaisePropertyChanged("Preco");
            }
        }

        public bool ComprarIsEnabled
        {
            get { return comprarIsEnabled; }
            set
            {
                comprarIsEnabled = value;
                RaisePropertyChanged("ComprarIsEnabled");
            }
        }

        public DetalhesOrcamentoPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            try
            {
                _navigationService = navigationService;
                _dialogService = dialogService;

                FecharPopupCommand = new Command(() => { _navigationService.PopupGoBackAsync(); });
                ComprarCommand = new Command(IrDadosPagamento);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _dialogService.DisplayAlertAsync("Ops ..", "Ocorreu um erro inesperado, tente novamente mais tarde", "Ok");
                });
            }
        }

        /// <summary>
        /// Buying is allowed only while at least one medicine remains. An exception here, such as a
        /// null list, is reported and followed by the generic alert.
        /// </summary>
        private void VerificarItensListaRemedios()
        {
            try
            {
                if (Pedido.ListaRemedios.Count > 0)
                {
                    ComprarIsEnabled = true;
                }
                else
                {
                    ComprarIsEnabled = false;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                _dialogService.DisplayAlertAsync("Ops ..", "Ocorreu um erro inesperado, tente novamente mais tarde", "Ok");
            }
        }

        /// <summary>
        /// For example, a price of "12.50" with quantity 2 lowers QuantidadeRemedios by 2 and
        /// SubTotal by 25. The price is parsed with the current culture. An error here only shows
        /// the alert and is not reported.
        /// </summary>
        private async void RemoverRemedio()
        {
            try
            {
                var result = await _dialogService.DisplayAlertAsync("Aviso", "Tem certeza que deseja remover este remédio", "Sim", "Não");
                if (result)
                {
                    Preco = double.Parse(RemedioSelecionado.Preco);
                    Pedido.QuantidadeRemedios -= RemedioSelecionado.Quantidade;
                    // The product is turned into a string and parsed back with the same culture
                    // before it is subtracted.
                    SubTotal -= double.Parse((Preco * RemedioSelecionado.Quantidade).ToString());
                    Pedido.ListaRemedios.Remove(RemedioSelecionado);
                    VerificarItensListaRemedios();
                    CalcularValorTotal();
                }
            }
            catch (Exception)
            {
                await _dialogService.DisplayAlertAsync("Ops ..", "Ocorreu um erro inesperado, tente novamente mais tarde", "Ok");
            }
        }

        private async void IrDadosPagamento()
        {
            // The popup closes first. The payment page then gets this same Pedido object, so the
            // removals made here carry over.
            await _navigationService.PopupGoBackAsync();
            NavigationParameters parameters = new NavigationParameters
            {
                { "pedido", Pedido }
            };

            await _navigationService.NavigateAsync("DadosPagamentoPage", parameters);
        }

        /// <summary>
        /// Pedido.ValorTotal is updated only when the total is positive. For example, SubTotal 25
        /// plus Frete 5 stores 30, while a total of 0 leaves the order's previous value.
        /// </summary>
        private void CalcularValorTotal()
        {
            ValorTotal = SubTotal + Frete;
            if (ValorTotal > 0)
            {
                Pedido.ValorTotal = ValorTotal;
            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Subtotal and fee arrive as strings on the order and are parsed with the current
            // culture before the total is first computed.
            Pedido = (Pedidos)parameters["pedido"];
            SubTotal = double.Parse(Pedido.SubTotal);
            Frete = double.Parse(Pedido.Frete);
            VerificarItensListaRemedios();
            CalcularValorTotal();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
    }
}
