using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SemConexaoPage : ContentPage
    {
        public SemConexaoPage()
        {
            InitializeComponent();
            Analytics.TrackEvent("abriu a pagina: SemConexaoPage");
        }
    }
}
