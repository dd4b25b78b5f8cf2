/*
 * One geocoding result, mapping formatted_address to Logradouro and geometry to a Location.
 */
using Newtonsoft.Json;

namespace Beldator.Models
{
     public class Resultado
    {
        [JsonProperty("formatted_address")]
        public string Logradouro { get; set; }

        [JsonProperty("geometry")]
        public Location Local { get; set; }
    }
}
