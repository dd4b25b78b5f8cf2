/*
 * Drives the screen shown while location is off. Its command asks the IGps service for permission.
 * On success it only changes the button label; otherwise it opens the device settings and
 * navigates to the main page.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Beldator.Interfaces;
using System.Windows.Input;

namespace Beldator.ViewModels
{
    public class LocalizacaoDesativadaPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _pageDialog;
        private readonly IGps _gps;
        private string _buttonText;

        public LocalizacaoDesativadaPageViewModel(INavigationService navigationService, IPageDialogService pageDialog, IGps gps)
        {
            _navigationService = navigationService;
            _pageDialog = pageDialog;
            _gps = gps;

            ButtonText = "Ativar Localização";
        }

        public string ButtonText
        {
            get => _buttonText;
            set
            {
                _buttonText = value;
                RaisePropertyChanged(nameof(ButtonText));
            }
        }

        /// <summary>
        /// The getter builds a new command on every read, so each binding gets its own instance.
        /// </summary>
        public ICommand OpenGpsCommand => new DelegateCommand(()
            =>  {
                if (_gps.RequestPermissions())
                {
                    ButtonText = "Acessar o Beldator!";
                }
                else
                {
                    _gps.OpenSettings();
                    _navigationService.NavigateAsync("//NavigationPage/MainPage");
                }
            });
    }
}
