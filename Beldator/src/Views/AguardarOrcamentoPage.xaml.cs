/*
 * Swings the hourglass image while the page is shown: the constructor starts a background loop
 * that posts a rotation to the UI thread every five seconds, and OnDisappearing cancels the token
 * that ends it.
 */
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Beldator.Views
{
    public partial class AguardarOrcamentoPage : ContentPage
    {
        public Task Task { get; set; }

        public CancellationTokenSource Cancellation { get; set; }

        public AguardarOrcamentoPage()
        {
            InitializeComponent();
            RotateAmpulheta();

            Analytics.TrackEvent($"abriu a pagina: {nameof(AguardarOrcamentoPage)}");
        }

        public void RotateAmpulheta()
        {
            Cancellation = new CancellationTokenSource();
            var token = Cancellation.Token;

            Task = new Task(async () =>
            {
                // The token is checked only once per cycle, so after cancellation the loop exits
                // within about five seconds without starting another swing.
                while (!token.IsCancellationRequested)
                {
                    Rodar();

                    await Task.Delay(5000);
                };

            }, Cancellation.Token);

            Task.Start();
        }

        /// <summary>
        /// Each swing takes about three seconds (1000 ms out, 1000 ms pause, 1000 ms back), so it
        /// ends before the next 5000 ms tick.
        /// </summary>
        public void Rodar() => Device.BeginInvokeOnMainThread(
            async () =>
            {
                await Ampulheta.RotateTo(360, 1000);
                await Task.Delay(1000);
                await Ampulheta.RotateTo(0, 1000);
            });

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Cancellation != null)
                Cancellation.Cancel();
        }

    }
}
