/*
 * Coordinates read from JSON "lat" and "lng", kept as strings rather than numbers.
 */
using Newtonsoft.Json;

namespace Beldator.Models
{
    public class Posicao
    {
        [JsonProperty("lat")]
        public string Latitude { get; set; }

        [JsonProperty("lng")]
        public string Longitude { get; set; }
    }
}
