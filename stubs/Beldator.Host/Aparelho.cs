// The phone's parts that the Android head gives through [assembly: Dependency], played on the text
// screen: the GPS settings and the progress overlay; and the stand-in for Google's geocoding web
// service, a small HTTP server on 127.0.0.1 answering from stubs/data/geocoding.json (unreachable
// while the device's network is off).
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Beldator.Interfaces;
using Beldator.Stubs;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Xamarin.Forms;

namespace Beldator.Host
{
    /// <summary>Permission is granted the first time it is asked; the settings switch location on.</summary>
    class GpsHost : IGps
    {
        static bool _permissaoPedida;

        public bool RequestPermissions()
        {
            if (_permissaoPedida)
                return false;
            _permissaoPedida = true;
            return true;
        }

        public void OpenSettings() => ((GeolocatorImplementation)CrossGeolocator.Current).IsGeolocationEnabled = true;
    }

    class ProgressoHost : IProgress
    {
        public static string Texto { get; private set; }

        public void Show(string title = "Carregando") => Device.BeginInvokeOnMainThread(() => Texto = title);

        public void Hide() => Device.BeginInvokeOnMainThread(() => Texto = null);
    }

    static class ServidorGeocodificacao
    {
        /// <summary>Starts the server and answers its address.</summary>
        public static string Iniciar()
        {
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            var endereco = $"http://127.0.0.1:{((IPEndPoint)porta.LocalEndpoint).Port}/";
            porta.Stop();

            var servidor = new HttpListener();
            servidor.Prefixes.Add(endereco);
            servidor.Start();
            Task.Run(async () =>
            {
                while (true)
                    Responder(await servidor.GetContextAsync());
            });
            return endereco;
        }

        static void Responder(HttpListenerContext contexto)
        {
            // Without the device's network the request does not reach the service.
            if (!Dispositivo.ComRede)
            {
                contexto.Response.Abort();
                return;
            }
            var cep = (contexto.Request.QueryString["components"] ?? "").Replace("postal_code:", "");
            var resultados = Lugar.Todos().Where(l => l.Cep == cep).Select(l => new
            {
                formatted_address = l.Endereco,
                geometry = new { location = new { lat = l.Latitude, lng = l.Longitude } }
            }).ToList();
            var corpo = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { results = resultados, status = resultados.Any() ? "OK" : "ZERO_RESULTS" }));
            contexto.Response.ContentType = "application/json";
            contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
            contexto.Response.Close();
        }
    }
}
