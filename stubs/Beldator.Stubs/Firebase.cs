// Stand-in for Firebase.Xamarin and Firebase.Storage. Sign-in hands out a token; the Realtime
// Database is a JSON tree kept in $BELDATOR_DATA/firebase.json (started from stubs/data/firebase.json),
// read again on every request and written after every change, so that a drugstore, played by a
// person or a test editing that file, can answer. Storage copies a photo into $BELDATOR_DATA/storage.
// Both fail while the device's network is off.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Beldator.Stubs;
using Firebase.Xamarin.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Xamarin.Auth
{
    public class FirebaseConfig
    {
        public FirebaseConfig(string apiKey) => ApiKey = apiKey;

        public string ApiKey { get; }
    }

    public class FirebaseAuthLink
    {
        public string FirebaseToken { get; internal set; }
    }

    public class FirebaseAuthProvider
    {
        public FirebaseAuthProvider(FirebaseConfig config)
        {
        }

        /// <summary>
        /// Email and password are ignored and any pair signs in with a fresh random token, unlike
        /// Firebase Auth, which checks the credentials and fails for a wrong pair.
        /// </summary>
        public Task<FirebaseAuthLink> SignInWithEmailAndPasswordAsync(string email, string password)
            => Dispositivo.Responder(() => new FirebaseAuthLink { FirebaseToken = Guid.NewGuid().ToString("N") });
    }
}

namespace Firebase.Xamarin.Database
{
    public class FirebaseClient
    {
        public FirebaseClient(string baseUrl)
        {
        }

        public Query.ChildQuery Child(string resourceName) => new Query.ChildQuery(resourceName);
    }

    public class FirebaseObject<T>
    {
        internal FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }

        public T Object { get; }
    }

    static class BancoDeDados
    {
        static readonly object Trava = new object();
        static long _ultimaChave;

        internal static readonly JsonSerializer Serializador = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        static string Arquivo => Path.Combine(Dispositivo.Pasta, "firebase.json");

        internal static T Usar<T>(Func<JObject, T> trabalho, bool gravar)
        {
            Dispositivo.ExigirRede();
            lock (Trava)
            {
                if (!File.Exists(Arquivo))
                    File.Copy(Dispositivo.Semente("firebase.json"), Arquivo);
                var raiz = JObject.Parse(File.ReadAllText(Arquivo));
                var resultado = trabalho(raiz);
                if (gravar)
                    File.WriteAllText(Arquivo, raiz.ToString());
                return resultado;
            }
        }

        /// <summary>A new key, unique and in the order of the posts, as Firebase's push ids.</summary>
        internal static string NovaChave()
        {
            _ultimaChave = Math.Max(_ultimaChave + 1, DateTime.UtcNow.Ticks);
            return "-" + _ultimaChave.ToString("x");
        }
    }
}

namespace Firebase.Xamarin.Database.Query
{
    public class ChildQuery
    {
        readonly string[] _caminho;

        internal ChildQuery(string caminho) => _caminho = caminho.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        JObject No(JObject raiz, IEnumerable<string> caminho, bool criar)
        {
            var no = raiz;
            foreach (var parte in caminho)
            {
                if (!(no[parte] is JObject filho))
                {
                    if (!criar)
                        return null;
                    no[parte] = filho = new JObject();
                }
                no = filho;
            }
            return no;
        }

        public Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
            => Dispositivo.Responder(() => BancoDeDados.Usar<IReadOnlyCollection<FirebaseObject<T>>>(raiz =>
                No(raiz, _caminho, false)?.Properties()
                    .Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>()))
                    .ToList() ?? new List<FirebaseObject<T>>(), false));

        /// <summary>
        /// generateKeyOffline is ignored: the key is always made locally by NovaChave, and the
        /// object goes into the JSON file on disk rather than to a server.
        /// </summary>
        public Task<FirebaseObject<T>> PostAsync<T>(T obj, bool generateKeyOffline = true)
            => Dispositivo.Responder(() => BancoDeDados.Usar(raiz =>
            {
                var chave = BancoDeDados.NovaChave();
                No(raiz, _caminho, true)[chave] = JToken.FromObject(obj, BancoDeDados.Serializador);
                return new FirebaseObject<T>(chave, obj);
            }, true));

        public Task DeleteAsync()
            => Dispositivo.Responder(() => BancoDeDados.Usar(raiz =>
                No(raiz, _caminho.Take(_caminho.Length - 1), false)?.Remove(_caminho.Last()), true));
    }

    public static class QueryExtensions
    {
        /// <summary>
        /// The token is dropped and the same query comes back, whereas the library adds it to the
        /// request as the auth parameter.
        /// </summary>
        public static ChildQuery WithAuth(this ChildQuery node, string token) => node;
    }
}

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public FirebaseStorage(string storageBucket)
        {
        }

        public FirebaseStorageReference Child(string childRoot) => new FirebaseStorageReference(childRoot);
    }

    public class FirebaseStorageReference
    {
        readonly string _nome;

        internal FirebaseStorageReference(string nome) => _nome = nome;

        /// <summary>Copies the stream and answers the file's address.</summary>
        public Task<string> PutAsync(Stream stream) => Dispositivo.Responder(() =>
        {
            Dispositivo.ExigirRede();
            var pasta = Path.Combine(Dispositivo.Pasta, "storage");
            Directory.CreateDirectory(pasta);
            var arquivo = Path.Combine(pasta, _nome);
            using (var destino = File.Create(arquivo))
                stream.CopyTo(destino);
            // This answers a file address of the local copy, not a download URL from a Storage
            // bucket; the bucket given to FirebaseStorage is ignored.
            return new Uri(arquivo).AbsoluteUri;
        });
    }
}
