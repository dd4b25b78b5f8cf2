using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CadastroConcluidoPage : ContentPage
    {
        public CadastroConcluidoPage()
        {
            InitializeComponent();
            Analytics.TrackEvent("abriu a pagina: CadastroConcluidoPage");
        }
    }
}
