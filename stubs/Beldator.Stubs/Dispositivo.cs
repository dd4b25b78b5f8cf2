// The phone's storage and timing, shared by the stand-ins in this project: files live in
// $BELDATOR_DATA (by default a folder under the user's local application data), and every call
// answers asynchronously, as a device does. Pendentes lets the host wait until the app is idle.
// A server call fails while the device's network is off.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Beldator.Stubs
{
    public static class Dispositivo
    {
        static int _pendentes;

        public static int Pendentes => Volatile.Read(ref _pendentes);

        public static string Pasta
        {
            get
            {
                var pasta = Environment.GetEnvironmentVariable("BELDATOR_DATA");
                if (string.IsNullOrEmpty(pasta))
                    pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Beldator");
                Directory.CreateDirectory(pasta);
                return pasta;
            }
        }

        /// <summary>A seed file of stubs/data, copied beside the assemblies.</summary>
        public static string Semente(string arquivo) => Path.Combine(AppContext.BaseDirectory, "data", arquivo);

        public static bool ComRede => Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

        /// <summary>A server call fails, as without a connection, while the network is off.</summary>
        public static void ExigirRede()
        {
            if (!ComRede)
                throw new System.Net.Http.HttpRequestException("Sem conexão com a rede");
        }

        public static async Task<T> Responder<T>(Func<T> trabalho)
        {
            Interlocked.Increment(ref _pendentes);
            try
            {
                await Task.Delay(1).ConfigureAwait(false);
                return trabalho();
            }
            finally
            {
                Interlocked.Decrement(ref _pendentes);
            }
        }
    }
}
