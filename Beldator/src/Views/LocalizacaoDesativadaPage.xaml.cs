using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalizacaoDesativadaPage : ContentPage
    {
        public LocalizacaoDesativadaPage()
        {
            InitializeComponent();
            Analytics.TrackEvent("abriu a pagina: LocalizacaoDesativadaPage");
        }
    }
}
