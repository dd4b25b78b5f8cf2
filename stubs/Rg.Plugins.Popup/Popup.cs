// Stand-in for Rg.Plugins.Popup: popup pages on a stack of their own, above the application's pages.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PilhaPopup();

        class PilhaPopup : IPopupNavigation
        {
            readonly List<PopupPage> _pilha = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => _pilha.ToArray();

            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                await Task.Yield();
                _pilha.Add(page);
                page.SendAppearing();
            }

            public async Task PopAsync(bool animate = true)
            {
                await Task.Yield();
                var topo = _pilha[_pilha.Count - 1];
                _pilha.Remove(topo);
                topo.SendDisappearing();
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>The library's INavigation extensions; the app names the namespace and calls none of them.</summary>
    public static class NavigationExtension
    {
    }
}
