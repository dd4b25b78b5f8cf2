/*
 * Code-behind for the main Xamarin.Forms page: builds its compiled XAML layout, then sends an App
 * Center analytics event.
 */
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beldator.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so an event is sent only when building the layout
            // succeeds, once per page instance.
            Analytics.TrackEvent("abriu a pagina: MainPage");
        }

    }
}
