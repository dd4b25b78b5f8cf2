/*
 * Backs the no-connection screen. Its retry command navigates relative to MainPage, whose arrival
 * handler runs the connectivity checks again.
 */
using Prism.Navigation;
using Xamarin.Forms;
using System.Windows.Input;

namespace Beldator.ViewModels
{
    public class SemConexaoPageViewModel
    {
        private readonly INavigationService _navigation;
        public SemConexaoPageViewModel(INavigationService navigationService)
        {
            _navigation = navigationService;
        }

        public ICommand TentarNovamenteCommand => new Command(()
            => _navigation.NavigateAsync("MainPage"));
    }
}
