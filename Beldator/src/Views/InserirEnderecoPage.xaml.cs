/*
 * Page that loads its XAML layout and logs an App Center event whenever constructed.
 */
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace Beldator.Views
{
    public partial class InserirEnderecoPage : ContentPage
    {
        public InserirEnderecoPage()
        {
            InitializeComponent();

            // Because of nameof, renaming the class changes the logged event text.
            Analytics.TrackEvent($"abriu a pagina: {nameof(InserirEnderecoPage)}");
        }
    }
}
