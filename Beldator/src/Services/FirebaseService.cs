/*
 * Static gateway to the realtime database and file storage. Autenticar signs in once and keeps the
 * token in AuthToken, which every authenticated read attaches. OnceAsync turns a node's children
 * into models whose Id is the child key. GetCacheOrRequest stores whole collections as JSON in app
 * settings under the type name, with a last-sync time under a caller-chosen key, and refetches
 * when that time is too old.
 */
using Firebase.Xamarin.Auth;
using Firebase.Xamarin.Database;
using Firebase.Xamarin.Database.Query;
using Microsoft.AppCenter.Crashes;
using Beldator.Helpers;
using Beldator.Models;
using Beldator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.IO;
using Firebase.Storage;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Beldator.Services
{
    public class FirebaseService
    {

        public async static Task<bool> Autenticar()
        {
            // Reports false whenever the device is offline, even if a token is already held.
            if (!await ConnectivityUtil.IsConnected())
                return false;

            // Signs in only while AuthToken is null. After that the same token is reused for every
            // later call.
            if (AuthToken == null)
            {
                var authProvider = new FirebaseAuthProvider(new FirebaseConfig("YOUR_FIREBASE_API_KEY"));
                var result = await authProvider.SignInWithEmailAndPasswordAsync("app-user@example.com", "YOUR_FIREBASE_PASSWORD");
                AuthToken = result.FirebaseToken;
                return true;
            }
            return true;
        }
        public static FirebaseClient firebase = new FirebaseClient("https://pharmacy-app.firebaseio.example/");
        public const string FIREBASEURL = "https://pharmacy-app.firebaseio.example/";
        public static string AuthToken;

        /// <summary>
        /// The "Sem Conexão" exception is caught below, so callers get null when offline or on any
        /// error. An empty node gives an empty collection instead.
        /// </summary>
        public static async Task<ObservableCollection<T>> OnceAsync<T>(string Key) where T : IBaseModel
        {
            try
            {
                if (!await Autenticar())
                    throw new Exception("Sem Conexão");

                var infoCollection = await firebase
                    .Child(Key)
                    .WithAuth(AuthToken)
                    .OnceAsync<T>().ConfigureAwait(false);


                var modelCollection = new ObservableCollection<T>();
                foreach (var item in infoCollection)
                {
                    // Copies each child's database key into the model so later deletes or updates
                    // can address it.
                    item.Object.SetID(item.Key);
                    modelCollection.Add(item.Object);
                }

                GC.Collect();
                return modelCollection;

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// Posts under a node named after the type, so a Cliente goes to "Cliente". It attaches no
        /// token and lets exceptions reach the caller.
        /// </summary>
        public static async Task Insert<T>(T data) => await firebase.Child(typeof(T).Name).PostAsync(data);

        public static async Task<string> FirebaseStorageImage(Stream foto)
        {
            try
            {
                // A GUID plus the platform name makes each upload name unique, for example
                // "beldator-<guid>Android.png".
                var child = string.Format("beldator-{0}{1}.png", System.Guid.NewGuid(), Device.RuntimePlatform);

                var task = new FirebaseStorage("pharmacy-app.appspot.example")
                    .Child(child)
                    .PutAsync(foto);

                // Returns the string that PutAsync produces, or null after logging a failure.
                return await task;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// delay is in days. The collection is cached under the type name, which is also the
        /// database node it is read from.
        /// </summary>
        public static async Task<ObservableCollection<T>> GetCacheOrRequest<T>(int delay, string RefreshKey) where T : IBaseModel
        {
            string keyCache = typeof(T).Name;

            var dateLastSync = Settings.AppSettings.GetValueOrDefault(RefreshKey, DateTime.MinValue);

            // With delay 90 and a last sync 100 days ago, that date falls before now minus 90
            // days, so the data is refetched. MinValue means it has never synced.
            if (dateLastSync < DateTime.Now.AddDays(delay * -1) || dateLastSync == DateTime.MinValue)
            {
                var results = await OnceAsync<T>(keyCache).ConfigureAwait(false);
                // Cache and timestamp are written only on success. A failed fetch returns null and
                // keeps the old timestamp, so the next call retries.
                if (results != null)
                {
                    Settings.AppSettings.AddOrUpdateValue(keyCache, JsonConvert.SerializeObject(results, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                    Settings.AppSettings.AddOrUpdateValue(RefreshKey, DateTime.Now);
                }
                return results;
            }


            // A fresh timestamp with no stored data, as after the data entry is removed, still
            // triggers a fetch.
            string DataObject = Settings.AppSettings.GetValueOrDefault(keyCache, null);

            if (DataObject == null)
            {
                var objects = await OnceAsync<T>(keyCache).ConfigureAwait(false);
                if (objects != null)
                {
                    Settings.AppSettings.AddOrUpdateValue(keyCache, JsonConvert.SerializeObject(objects, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
                    Settings.AppSettings.AddOrUpdateValue(RefreshKey, DateTime.Now);
                }
                return objects;
            }

            // Id is a public property and was serialized along with the rest, so cached models
            // keep their keys.
            return JsonConvert.DeserializeObject<ObservableCollection<T>>(DataObject);
        }

    }
}
