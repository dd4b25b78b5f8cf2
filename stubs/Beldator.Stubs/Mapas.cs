// Stand-ins for Xamarin.Forms.Maps' Geocoder (the nearest place of stubs/data/geocoding.json) and
// GeoCoordinatePortable (handing on to Xamarin.Essentials' Location.CalculateDistance).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Beldator.Stubs;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Beldator.Stubs
{
    /// <summary>A place of stubs/data/geocoding.json: postal code, address and position.</summary>
    public class Lugar
    {
        public string Cep { get; set; }

        public string Endereco { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public static List<Lugar> Todos()
            => JsonConvert.DeserializeObject<List<Lugar>>(File.ReadAllText(Dispositivo.Semente("geocoding.json")));
    }
}

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class Geocoder
    {
        /// <summary>
        /// Gives at most one address, that of the nearest place in the file, whereas
        /// Xamarin.Forms.Maps asks the platform's geocoder, which can return several.
        /// </summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position) => Dispositivo.Responder(() =>
            Lugar.Todos()
                .OrderBy(l => Location.CalculateDistance(l.Latitude, l.Longitude, position.Latitude, position.Longitude, DistanceUnits.Kilometers))
                .Take(1)
                .Select(l => l.Endereco));
    }
}

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>The distance in metres.</summary>
        public double GetDistanceTo(GeoCoordinate other)
            => Location.CalculateDistance(Latitude, Longitude, other.Latitude, other.Longitude, DistanceUnits.Kilometers) * 1000;
    }
}
