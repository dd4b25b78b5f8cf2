/*
 * Fetches a URL with one shared HttpClient, asking for JSON and deserializing the response body
 * into T. Any failure, from the network or from parsing, is rethrown as one exception carrying a
 * no-connection message, with the original error kept as the inner exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Beldator.Services {
    public class ApiService {
        public HttpClient client = new HttpClient();

        public async Task<T> GetResponse<T>(string ApiUrl) where T : class {
            try {
                // The Accept header is reset on every call so repeated calls on the shared client
                // never stack duplicate values.
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                return JsonConvert.DeserializeObject<T>(await (await client.GetAsync(ApiUrl)).Content.ReadAsStringAsync());
            } catch (Exception ex) {
                throw new Exception("Sem conexão com o servidor. Tente mais tarde", ex);
            }
        }
    }
}
