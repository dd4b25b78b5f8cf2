/*
 * Address record that also maps a geocoding JSON reply. Results reads the "results" array into
 * Resultado entries, each holding a formatted address and a coordinate. Only Complemento raises a
 * change notification, so it is the only field bound views refresh on.
 */
using System;
using Newtonsoft.Json;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace Beldator.Models {
    public class Endereco : BindableBase, IBaseModel {
        string _complemento;

        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        public string Cep { get; set; }

        /// <summary>
        /// Filled only when a reply carries a "results" array; otherwise it stays null.
        /// </summary>
        [JsonProperty("results")]
        public ObservableCollection<Resultado> Results { get; set; }

        public string Logradouro { get; set; }
        public string Localidade { get; set; }

        public string Complemento {
            get { return _complemento; }
            set {
                _complemento = value;
                RaisePropertyChanged("Complemento");
            }
        }
    }
}
