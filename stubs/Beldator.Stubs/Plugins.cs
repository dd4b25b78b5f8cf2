// Stand-ins for the Xamarin plugins that the app calls: Settings (a JSON file store in
// $BELDATOR_DATA), Connectivity, Geolocator and Media (device state that the host's commands set;
// each photo a small image file in $BELDATOR_DATA), Share (prints what is shared) and Version
// (the app assembly's version).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Beldator.Stubs;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Settings.Abstractions;
using Plugin.Share.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);

        bool AddOrUpdateValue(string key, bool value, string fileName = null);

        bool AddOrUpdateValue(string key, DateTime value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    /// <summary>
    /// All keys share one settings.json whatever fileName is given, whereas Xam.Plugins.Settings
    /// keeps a separate store for each fileName.
    /// </summary>
    public class SettingsImplementation : ISettings
    {
        static readonly object Trava = new object();

        static string Arquivo => Path.Combine(Dispositivo.Pasta, "settings.json");

        static Dictionary<string, string> Ler()
            => File.Exists(Arquivo) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Arquivo)) : new Dictionary<string, string>();

        static string Obter(string key)
        {
            lock (Trava)
                return Ler().TryGetValue(key, out var valor) ? valor : null;
        }

        static bool Gravar(string key, string value)
        {
            lock (Trava)
            {
                var valores = Ler();
                valores[key] = value;
                File.WriteAllText(Arquivo, JsonConvert.SerializeObject(valores, Formatting.Indented));
            }
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Obter(key) ?? defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
            => Obter(key) is string valor ? bool.Parse(valor) : defaultValue;

        public DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null)
            => Obter(key) is string valor ? DateTime.Parse(valor, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Gravar(key, value);

        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Gravar(key, value.ToString());

        public bool AddOrUpdateValue(string key, DateTime value, string fileName = null) => Gravar(key, value.ToString("o", CultureInfo.InvariantCulture));
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public bool IsConnected { get; set; } = true;
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }

        bool IsGeolocationEnabled { get; }

        bool IsGeolocationAvailable { get; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation : IGeolocator
    {
        public double DesiredAccuracy { get; set; }

        public bool IsGeolocationEnabled { get; set; } = true;

        public bool IsGeolocationAvailable => true;

        /// <summary>The device's position, Avenida Paulista in São Paulo until the host moves it.</summary>
        public Position Posicao { get; set; } = new Position(-23.5613, -46.6565);

        /// <summary>
        /// The timeout, the token and DesiredAccuracy are ignored and the set Posicao comes back at
        /// once, whereas the plugin waits for a fix and gives up on timeout or cancellation.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            => Dispositivo.Responder(() => IsGeolocationEnabled ? Posicao : throw new InvalidOperationException("Localização desativada"));
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool? AllowCropping { get; set; }

        public int CompressionQuality { get; set; }

        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        // A 1x1 white PNG: the photo that the camera takes.
        static readonly byte[] Foto = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        public bool IsCameraAvailable { get; set; } = true;

        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Dispositivo.Responder(() => true);

        /// <summary>
        /// The options are ignored and a file always comes back, whereas the plugin opens the
        /// camera, applies cropping, compression and album options, and gives null when the user
        /// cancels.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Dispositivo.Responder(() =>
        {
            var numero = 1;
            while (File.Exists(Path.Combine(Dispositivo.Pasta, $"foto-{numero}.png")))
                numero++;
            var arquivo = Path.Combine(Dispositivo.Pasta, $"foto-{numero}.png");
            File.WriteAllBytes(arquivo, Foto);
            return new MediaFile(arquivo);
        });
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        /// <summary>
        /// Title is not used and nothing is shown to the user, whereas the plugin opens the
        /// platform's share sheet.
        /// </summary>
        public Task<bool> Share(ShareMessage message) => Dispositivo.Responder(() =>
        {
            Console.WriteLine($"-- compartilhado: {message.Text} {message.Url}");
            return true;
        });
    }
}

namespace Version.Plugin
{
    public static class CrossVersion
    {
        public static VersionImplementation Current { get; } = new VersionImplementation();
    }

    public class VersionImplementation
    {
        public string Version => Xamarin.Forms.Application.Current.GetType().Assembly.GetName().Version.ToString(3);
    }
}
