/*
 * XAML-compiled Xamarin.Forms page that logs an App Center event each time an instance is
 * constructed.
 */
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CadastroPage : ContentPage
    {
        public CadastroPage()
        {
            InitializeComponent();

            // nameof keeps the event text in step with the class name if it is renamed.
            Analytics.TrackEvent($"abriu a pagina: {nameof(CadastroPage)}");
        }
    }
}
