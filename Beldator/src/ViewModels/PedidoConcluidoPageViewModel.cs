/*
 * Backs the order-complete screen. On arrival it shows the "tempo" navigation parameter. It offers
 * one command that shares the app through the share plugin and another that returns to MainPage
 * through an absolute navigation, starting a fresh stack.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Beldator.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Beldator.ViewModels
{
    public class PedidoConcluidoPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private string tempo;
        public ICommand CompartilharCommand { get; set; }

        public ICommand ComprarMaisCommand => new DelegateCommand(async () => await _navigationService.NavigateAsync("/MainPage"));

        public string Tempo { get => tempo; set {
            tempo = value;
            RaisePropertyChanged(nameof(Tempo));
        } }

        public PedidoConcluidoPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            CompartilharCommand = new Command(Compartilhar);
        }

        /// <summary>
        /// Declared async void so it fits the Action that Command takes; nothing awaits it.
        /// </summary>
        private async void Compartilhar()
        {
            var mensagem = new Plugin.Share.Abstractions.ShareMessage()
            {
                Text = "Baixe já o app beldator um ótimo app para comprar remedios ",
                Url = "http://www.app-farmacia.example"
            };
            await Plugin.Share.CrossShare.Current.Share(mensagem);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The sender must pass a string under "tempo", since the cast fails for any other
            // type.
            Tempo = (string)parameters["tempo"];
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
    }
}
