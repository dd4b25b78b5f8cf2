/*
 * Xamarin.Forms page code-behind that loads its compiled XAML and logs an App Center analytics
 * event.
 */
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConcluirOrcamentoPage : ContentPage
    {
        public ConcluirOrcamentoPage()
        {
            InitializeComponent();
            // Sent once for each constructed instance of the page.
            Analytics.TrackEvent("abriu a pagina: ConcluirOrcamentoPage");
        }
    }
}
