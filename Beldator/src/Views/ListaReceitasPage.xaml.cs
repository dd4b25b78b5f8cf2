/*
 * Code-behind for a Xamarin.Forms page that loads its XAML layout and reports each construction as
 * an App Center analytics event.
 */
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaReceitasPage : ContentPage
    {
        public ListaReceitasPage()
        {
            InitializeComponent();
            // The event text is built from nameof, so renaming the class also changes the reported
            // event name.
            Analytics.TrackEvent($"abriu a pagina: {nameof(ListaReceitasPage)}");
        }
    }
}
