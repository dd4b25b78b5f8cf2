/*
 * Boots a Prism and Xamarin.Forms app: it registers pages for navigation, starts OneSignal push
 * handling and App Center telemetry, then routes the user according to device state. VerifyDevice
 * runs at start and again on each resume. It checks connectivity, then location, then the local
 * hour, and each failed check navigates to its own page and stops. Opening a notification
 * broadcasts a "Pedido" message carrying the notification title and then opens
 * ListaOrcamentosPage.
 */
using System;
using System.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Prism;
using Prism.Unity;
using Beldator.Utils;
using Beldator.Views;
using Xamarin.Forms;

using Application = Xamarin.Forms.Application;

namespace Beldator
{
    public partial class App : PrismApplication
    {
        public App(IPlatformInitializer initializer = null) : base(initializer) { }

        /// <summary>
        /// OneSignal calls this when the user opens a notification; the payload title travels in
        /// the message's Value, sent under the key "Pedido".
        /// </summary>
        async void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            MessagingCenter.Send(new Models.Message() { Title = "NovoPedido", Value = result.notification.payload.title }, "Pedido");
            await NavigationService.NavigateAsync("ListaOrcamentosPage");
        }

        protected override void OnInitialized()
        {
            InitializeComponent();

            // The open handler is attached before EndInit, so notification taps reach
            // HandleNotificationOpened.
            OneSignal.Current.StartInit("ONESIGNAL_APP_ID")
            .HandleNotificationOpened(HandleNotificationOpened)
            .EndInit();

            AppCenter.Start("android=APP_CENTER_SECRET;", typeof(Analytics), typeof(Crashes));
            AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;
            Analytics.SetEnabledAsync(true);

            VerifyDevice();
        }

        /// <summary>
        /// The order of checks sets priority: a missing connection wins over disabled location,
        /// which wins over closed hours. The player ID is fetched only after both connectivity and
        /// location pass.
        /// </summary>
        public void VerifyDevice()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                NavigationService.NavigateAsync("//NavigationPage/SemConexaoPage");
                return;
            }
            if (!LocationUtil.LocalizacaoAtivada())
            {
                NavigationService.NavigateAsync("//NavigationPage/LocalizacaoDesativadaPage");
                return;
            }

            OneSignalUtil.GetPlayerID();

            DateTime _date = DateTime.Now;

            // The open window is 9:00 to 20:59 local time; for example, 21:00 gives Hour 21 and
            // 8:59 gives Hour 8, and both route to FechadoPage.
            if (_date.Hour < 9 || _date.Hour >= 21)
            {
                NavigationService.NavigateAsync("//FechadoPage");
                return;
            }

            // The null-conditional chain yields null when no page is shown yet, as on first
            // launch.
            var _paginaAtual = Application.Current.MainPage?.Navigation?.NavigationStack?.LastOrDefault();

            if (_paginaAtual == null)
            {
                NavigationService.NavigateAsync("//NavigationPage/MainPage");
                return;
            }

            // Only the location warning page is replaced by MainPage; any other current page is
            // kept as it is.
            if (_paginaAtual.GetType() == typeof(LocalizacaoDesativadaPage))
            {
                NavigationService.NavigateAsync("//NavigationPage/MainPage");
            }
        }

        protected override void OnResume()
        {
            GC.Collect();

            base.OnResume();
            // Re-running the checks lets changes made while the app was in the background, such as
            // restored connectivity, take effect.
            VerifyDevice();
        }

        protected override void OnSleep()
        {
            GC.Collect();

            base.OnSleep();
        }

        /// <summary>
        /// A page name used in a navigation string resolves only if that page is registered here.
        /// </summary>
        protected override void RegisterTypes()
        {
            Container.RegisterTypeForNavigation<NavigationPage>();

            Container.RegisterTypeForNavigation<InserirEnderecoPage>();
            
            Container.RegisterTypeForNavigation<MainPage>();

            Container.RegisterTypeForNavigation<ListaRemediosPage>();

            Container.RegisterTypeForNavigation<ListaReceitasPage>();

            Container.RegisterTypeForNavigation<ConcluirOrcamentoPage>();

            Container.RegisterTypeForNavigation<AguardarOrcamentoPage>();

            Container.RegisterTypeForNavigation<PedidoConcluidoPage>();

            Container.RegisterTypeForNavigation<ListaOrcamentosPage>();

            Container.RegisterTypeForNavigation<ListaDigitarRemediosPage>();

            Container.RegisterTypeForNavigation<DadosPagamentoPage>();

            Container.RegisterTypeForNavigation<DetalhesOrcamentoPage>();

            Container.RegisterTypeForNavigation<SemConexaoPage>();

            Container.RegisterTypeForNavigation<CadastroPage>();

            Container.RegisterTypeForNavigation<CadastroConcluidoPage>();

            Container.RegisterTypeForNavigation<FechadoPage>();

            Container.RegisterTypeForNavigation<LocalizacaoDesativadaPage>();
        }
    }
}
