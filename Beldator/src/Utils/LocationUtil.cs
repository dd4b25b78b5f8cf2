/*
 * Gets the device position and a readable address for it, and keeps both in static members so
 * every caller sees the last result. PegarPosicao reads a position with a ten-second timeout,
 * stores latitude and longitude, then reverse-geocodes them and keeps the first address returned.
 * Any failure is reported to App Center and yields false. PegarEndereco returns the cached
 * address, or runs PegarPosicao first when none is cached.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace Beldator.Utils
{
    public class LocationUtil
    {
        public static string Endereco;
        public static double Latitude { get; set; }
        public static double Longitude { get; set; }

        public async Task<bool> PegarPosicao()
        {
            try
            {
                IGeolocator locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 100;
                // False is returned here only when geolocation is available but switched off.
                if (locator.IsGeolocationEnabled == false && locator.IsGeolocationAvailable)
                {
                    return false;
                }
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, false);
                Latitude = position.Latitude;
                Longitude = position.Longitude;
                Geocoder geocoder = new Geocoder();
                Xamarin.Forms.Maps.Position positionPin = new Xamarin.Forms.Maps.Position(Latitude, Longitude);
                var addressResult = await geocoder.GetAddressesForPositionAsync(positionPin);
                // Cleared first, so a lookup with no addresses leaves it empty rather than stale,
                // and PegarEndereco will try again on its next call.
                Endereco = "";
                foreach (var address in addressResult)
                {
                    Endereco = address.Replace("-", " ")
                        .Replace("\n", " ");
                    // Only the first address is kept, with dashes and line breaks turned into
                    // spaces.
                    break;
                }
                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public static bool LocalizacaoAtivada()
        {
            return CrossGeolocator.Current.IsGeolocationEnabled;
        }


        public async Task<string> PegarEndereco()
        {
            if (!string.IsNullOrEmpty(Endereco))
                return Endereco;
            else
                await PegarPosicao();

            return Endereco;
        }
    }
}
