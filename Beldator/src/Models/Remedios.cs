/*
 * Medicine record. GetRemediosAsync returns a process-wide list, filling it on first use from the
 * settings cache. That cache refetches the "Remedios" node when its "RemediosDelay" timestamp is
 * more than 90 days old.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Beldator.Services;
using Beldator.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Beldator.Models
{
    public class Remedios : IBaseModel
    {
        [JsonIgnore]
        public static ObservableCollection<Remedios> RemediosCacheObject;

        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        [JsonIgnore]
        public string Filter => $"{NomeRemedio} {Descricao}".ToLower();

        public ImageSource Foto { get; set; }

        public System.IO.Stream FotoStream { get; set; }

        public string NomeRemedio { get; set; }
        public string Descricao { get; set; }
        public string Tarja { get; set; }
        public string Codigo { get; set; }
        public int Quantidade { get; set; }
        public string Preco { get; set; }
        public string Observacoes { get; set; }
        public string FotoString { get; set; }

        public async Task<ObservableCollection<Remedios>> GetRemediosAsync()
        {

            // A null fetch result leaves the field null, so the next call tries again. Once set,
            // it is never reloaded during the process.
            if (RemediosCacheObject == null)
                RemediosCacheObject = await FirebaseService.GetCacheOrRequest<Remedios>(90, "RemediosDelay");

            return RemediosCacheObject;

        }
    }
}
