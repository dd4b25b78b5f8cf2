using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FechadoPage : ContentPage
    {
        public FechadoPage()
        {
            InitializeComponent();
            Analytics.TrackEvent("abriu a pagina: FechadoPage");
        }
    }
}
