/*
 * Wraps the JSON "location" object as a Posicao coordinate pair.
 */
using Newtonsoft.Json;

namespace Beldator.Models
{
    public class Location
    {
        [JsonProperty("location")]
        public Posicao Localizacao { get; set; }
    }
}
