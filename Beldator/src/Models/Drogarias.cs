/*
 * Pharmacy record with a name, city, photo and coordinates. BuscarDrogariasProximas loads all
 * pharmacies through the settings cache and reads the Configs node. It keeps only those within
 * Raio kilometres of the device position taken from LocationUtil.
 */
using GeoCoordinatePortable;
using Microsoft.AppCenter.Crashes;
using Beldator.Behaviors;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Beldator.Models
{
    public class Drogarias : IBaseModel
    {
        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        public string Nome { get; set; }

        public string Cidade { get; set; }

        public string FotoString { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string KeyOrcamento { get; set; }

        public async Task<ObservableCollection<Drogarias>> BuscarDrogariasProximas()
        {
            try
            {

                var drogarias = await GetDrogarias();
                var drogariasProximo = new ObservableCollection<Drogarias>();
                // The device position comes from LocationUtil's static values, so they must be
                // filled before this runs.
                var device = new GeoCoordinate(LocationUtil.Latitude, LocationUtil.Longitude);

                var config = await FirebaseService.OnceAsync<Configs>("Configs");
                foreach (var item in drogarias)
                {
                    var drogaria = new GeoCoordinate(item.Latitude, item.Longitude);
                    // GetDistanceTo returns metres; dividing by 1000 gives kilometres, so 2500 m
                    // becomes 2.5 and passes when Raio is 3.
                    var calcDistancia = device.GetDistanceTo(drogaria) / 1000;
                    // Only the first Configs record is used. A null or empty config list throws
                    // here and ends in the catch below.
                    if (calcDistancia <= config.FirstOrDefault().Raio)
                        drogariasProximo.Add(item);
                }

                return drogariasProximo;
            }
            catch (Exception ex)
            {
                // Every failure, including a null pharmacy list, is logged and returned as null
                // rather than an empty collection.
                Crashes.TrackError(ex);
                return null;
            }

        }

        /// <summary>
        /// Serves the cached pharmacy list and refetches it from the "Drogarias" node once the
        /// "DrogariasDelay" timestamp is more than one day old.
        /// </summary>
        public async Task<ObservableCollection<Drogarias>> GetDrogarias() =>
            await FirebaseService.GetCacheOrRequest<Drogarias>(1, "DrogariasDelay");
    }
}
