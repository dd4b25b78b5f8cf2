/*
 * Code-behind for a page that logs an analytics event when created and uses three tap handlers to
 * highlight one of stackCredito, stackDebito or stackDinheiro in light grey. Each handler also
 * resets the other two to white, so after any tap only one panel looks selected.
 */
using Prism.Navigation;
using Prism.Services;
using Beldator.Models;
using Beldator.ViewModels;
using System;
using Microsoft.AppCenter.Analytics;

namespace Beldator.Views
{
    public partial class DadosPagamentoPage : Xamarin.Forms.ContentPage
    {
        public DadosPagamentoPage()
        {
            // Must run before the handlers can use the stack fields, because it builds the named
            // elements.
            InitializeComponent();
            // Logged once per page instance, not on each appearance.
            Analytics.TrackEvent("abriu a pagina: DadosPagamentoPage");
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // All three colours are set, not only the tapped one, so the previous highlight is
            // cleared.
            stackCredito.BackgroundColor = Xamarin.Forms.Color.FromHex("#E2E2E2");
            stackDebito.BackgroundColor = Xamarin.Forms.Color.White;
            stackDinheiro.BackgroundColor = Xamarin.Forms.Color.White;
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            stackCredito.BackgroundColor = Xamarin.Forms.Color.White;
            stackDebito.BackgroundColor = Xamarin.Forms.Color.FromHex("#E2E2E2");
            stackDinheiro.BackgroundColor = Xamarin.Forms.Color.White;
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            stackCredito.BackgroundColor = Xamarin.Forms.Color.White;
            stackDebito.BackgroundColor = Xamarin.Forms.Color.White;
            stackDinheiro.BackgroundColor = Xamarin.Forms.Color.FromHex("#E2E2E2");
        }
    }
}
