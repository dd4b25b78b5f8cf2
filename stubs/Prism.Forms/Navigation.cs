// Stand-in for Prism.Forms' navigation (Prism 6.3 API) and Prism.Plugin.Popups' extensions.
// An absolute name ("/A/B", "//A/B") makes a new MainPage, a NavigationPage segment wrapping the
// pages after it; a relative name pushes onto the NavigationPage of the page on top, or modally
// where there is none. Page and view model both hear OnNavigatingTo, OnNavigatedTo and OnNavigatedFrom,
// also when the device's back button pops a NavigationPage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>A missing key gives null.</summary>
    public class NavigationParameters : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get => TryGetValue(key, out var valor) ? valor : null;
            set => base[key] = value;
        }
    }

    public interface INavigatingAware
    {
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<bool> GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }

    public class PageNavigationService : INavigationService
    {
        readonly Func<string, Page> _criarPagina;
        static bool _voltando;

        public PageNavigationService(Func<string, Page> criarPagina) => _criarPagina = criarPagina;

        internal Page CriarPagina(string nome) => _criarPagina(nome);

        static INavigation Navegacao => Application.Current.MainPage.Navigation;

        static Page PaginaNoTopo()
        {
            var modais = Application.Current.MainPage?.Navigation.ModalStack;
            return modais?.Count > 0 ? modais[modais.Count - 1] : Application.Current.MainPage;
        }

        internal static void Avisar<T>(Page pagina, Action<T> acao) where T : class
        {
            if (pagina is NavigationPage navegacao)
                pagina = navegacao.CurrentPage;
            if (pagina is T aviso)
                acao(aviso);
            if (pagina?.BindingContext is T avisoViewModel)
                acao(avisoViewModel);
        }

        /// <summary>
        /// useModalNavigation is ignored: a relative segment goes modal only when the top page is
        /// no NavigationPage, whereas Prism pushes modally when asked.
        /// </summary>
        public async Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            var anterior = PaginaNoTopo();
            if (anterior is NavigationPage navegacaoAnterior)
                anterior = navegacaoAnterior.CurrentPage;
            // Each segment reaches the factory as written, so a query such as A?id=1 is not split
            // off into parameters as Prism does.
            var paginas = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(CriarPagina).ToList();
            Avisar<INavigatingAware>(paginas.Last(), a => a.OnNavigatingTo(parameters));

            var aEmpilhar = paginas.AsEnumerable();
            if (name.StartsWith("/"))
            {
                aEmpilhar = paginas.Skip(1);
                if (paginas[0] is NavigationPage raiz)
                {
                    // Prism's NavigationPageSystemGoBackBehavior: the device's back button pops the
                    // page, and both pages hear it as a navigation.
                    raiz.Popped += (s, e) =>
                    {
                        if (_voltando)
                            return;
                        Avisar<INavigatedAware>(e.Page, a => a.OnNavigatedFrom(new NavigationParameters()));
                        Avisar<INavigatedAware>(raiz.CurrentPage, a => a.OnNavigatedTo(new NavigationParameters()));
                    };
                    foreach (var pagina in aEmpilhar)
                        await raiz.PushAsync(pagina, false);
                    aEmpilhar = Enumerable.Empty<Page>();
                }
                Application.Current.MainPage = paginas[0];
            }
            foreach (var pagina in aEmpilhar)
            {
                if (PaginaNoTopo() is NavigationPage navegacao)
                    await navegacao.PushAsync(pagina, animated);
                else
                    await Navegacao.PushModalAsync(pagina, animated);
            }

            Avisar<INavigatedAware>(anterior, a => a.OnNavigatedFrom(parameters));
            Avisar<INavigatedAware>(paginas.Last(), a => a.OnNavigatedTo(parameters));
        }

        /// <summary>
        /// useModalNavigation is ignored here too: a NavigationPage holding more than one page is
        /// always popped before any modal page.
        /// </summary>
        public async Task<bool> GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            Page removida;
            if (PaginaNoTopo() is NavigationPage navegacao && navegacao.StackDepth > 1)
            {
                _voltando = true;
                try
                {
                    removida = await navegacao.PopAsync(animated);
                }
                finally
                {
                    _voltando = false;
                }
            }
            else if (Navegacao.ModalStack.Count > 0)
                removida = await Navegacao.PopModalAsync(animated);
            else
                return false;

            Avisar<INavigatedAware>(removida, a => a.OnNavigatedFrom(parameters));
            Avisar<INavigatedAware>(PaginaNoTopo(), a => a.OnNavigatedTo(parameters));
            return true;
        }
    }

    /// <summary>Prism.Plugin.Popups: popup pages go on the Rg popup stack.</summary>
    public static class PopupExtensions
    {
        public static async Task PushPopupPageAsync(this INavigationService navigationService, string name, NavigationParameters parameters = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            var popup = (PopupPage)((PageNavigationService)navigationService).CriarPagina(name);
            PageNavigationService.Avisar<INavigatingAware>(popup, a => a.OnNavigatingTo(parameters));
            await PopupNavigation.Instance.PushAsync(popup, animated);
            PageNavigationService.Avisar<INavigatedAware>(popup, a => a.OnNavigatedTo(parameters));
        }

        public static async Task PopupGoBackAsync(this INavigationService navigationService, NavigationParameters parameters = null, bool animated = true)
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup == null)
                return;
            await PopupNavigation.Instance.PopAsync(animated);
            PageNavigationService.Avisar<INavigatedAware>(popup, a => a.OnNavigatedFrom(parameters ?? new NavigationParameters()));
        }
    }
}
