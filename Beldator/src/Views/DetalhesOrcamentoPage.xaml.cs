using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalhesOrcamentoPage : PopupPage
    {
        public DetalhesOrcamentoPage()
        {
            InitializeComponent();
            Analytics.TrackEvent("abriu a pagina: DetalhesOrcamentoPage");
        }
    }
}
