// The stand-in for Xamarin.Forms' Android platform: the main thread's loop, timers, a ticker
// (animations off, as with the system's animator scale at zero), the system resources and the
// application's navigation (modal pages, and the stack of a page shown without a NavigationPage).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Beldator.Stubs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Beldator.Host
{
    /// <summary>The main thread: work posted to it runs in order, one piece at a time.</summary>
    class LacoPrincipal : SynchronizationContext
    {
        readonly BlockingCollection<Action> _fila = new BlockingCollection<Action>();
        readonly int _idThread = Environment.CurrentManagedThreadId;
        DateTime _ultimoTrabalho = DateTime.UtcNow;

        public bool NaThreadPrincipal => Environment.CurrentManagedThreadId == _idThread;

        /// <summary>Runs after each piece of work, as the platform notices what it changed.</summary>
        public Action AposTrabalho { get; set; }

        public override void Post(SendOrPostCallback d, object state) => _fila.Add(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public bool Executar(TimeSpan espera)
        {
            if (!_fila.TryTake(out var trabalho, espera))
                return false;
            try
            {
                trabalho();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[erro] " + e);
            }
            AposTrabalho?.Invoke();
            _ultimoTrabalho = DateTime.UtcNow;
            return true;
        }

        /// <summary>Runs the app until nothing is left to do: no work queued, no device call pending.</summary>
        public void EsperarOcioso()
        {
            var inicio = _ultimoTrabalho = DateTime.UtcNow;
            while (DateTime.UtcNow - inicio < TimeSpan.FromSeconds(30))
            {
                if (Executar(TimeSpan.FromMilliseconds(20)))
                    continue;
                if (Dispositivo.Pendentes == 0 && DateTime.UtcNow - _ultimoTrabalho > TimeSpan.FromMilliseconds(300))
                    return;
            }
        }

        public void Rodar(TimeSpan duracao)
        {
            var fim = DateTime.UtcNow + duracao;
            while (DateTime.UtcNow < fim)
                Executar(TimeSpan.FromMilliseconds(20));
        }
    }

    class PlataformaHost : IPlatformServices
    {
        readonly LacoPrincipal _laco;
        readonly List<Timer> _timers = new List<Timer>();

        public PlataformaHost(LacoPrincipal laco) => _laco = laco;

        public bool IsInvokeRequired => !_laco.NaThreadPrincipal;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _laco.Post(_ => action(), null);

        public Ticker CreateTicker() => new TickerHost();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
            => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            => Task.FromResult<Stream>(File.OpenRead(uri.LocalPath));

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("-- abrir: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _laco.Post(__ =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (_timers) _timers.Remove(timer);
            }, null), null, interval, Timeout.InfiniteTimeSpan);
            lock (_timers) _timers.Add(timer);
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    class TickerHost : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    class RecursosDoSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The application's navigation, as Android's platform gives it.</summary>
    class NavegacaoHost : INavigation
    {
        readonly List<Page> _modais = new List<Page>();

        public IReadOnlyList<Page> ModalStack => _modais.ToList();

        /// <summary>The page shown without a NavigationPage.</summary>
        public IReadOnlyList<Page> NavigationStack
            => Application.Current.MainPage == null ? new List<Page>() : new List<Page> { Application.Current.MainPage };

        public void Limpar() => _modais.Clear();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            _modais.Add(modal);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var topo = _modais.Last();
            _modais.Remove(topo);
            return Task.FromResult(topo);
        }

        static Exception SemNavigationPage() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public Task PushAsync(Page page) => throw SemNavigationPage();

        public Task PushAsync(Page page, bool animated) => throw SemNavigationPage();

        public Task<Page> PopAsync() => throw SemNavigationPage();

        public Task<Page> PopAsync(bool animated) => throw SemNavigationPage();

        public Task PopToRootAsync() => throw SemNavigationPage();

        public Task PopToRootAsync(bool animated) => throw SemNavigationPage();

        public void InsertPageBefore(Page page, Page before) => throw SemNavigationPage();

        public void RemovePage(Page page) => throw SemNavigationPage();
    }
}
