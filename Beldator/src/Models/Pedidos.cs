/*
 * Customer order bound to the UI. The amount and list properties raise change notifications, and
 * JsonProperty names fix the stored field names. The async methods read or delete orders under
 * "Pedidos/{PlayerID}", so one device's orders share a single node keyed by its OneSignal player
 * ID. Every method reports failure by returning false or null after logging, never by throwing.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Firebase.Xamarin.Database.Query;

using Beldator.Services;
using Beldator.Utils;

namespace Beldator.Models
{
    public class Pedidos : BindableBase, IBaseModel
    {
        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        /// <summary>
        /// Recomputed on each read. DataCriacao below is the value that keeps when the order was
        /// made.
        /// </summary>
        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        [JsonProperty("FotoString")]
        public string FotoString { get; set; }

        [JsonProperty("NomeTitulo")]
        public string NomeTitulo { get; set; }

        [JsonProperty("TempoEntrega")]
        public string TempoEntrega { get; set; }

        [JsonProperty("Nota")]
        public string Nota { get; set; }

        double valorTotal;
        public double ValorTotal
        {
            get { return valorTotal; }
            set
            {
                valorTotal = value;
                RaisePropertyChanged("ValorTotal");
            }
        }

        double _desconto;
        public double Desconto
        {
            get { return _desconto; }
            set
            {
                _desconto = value;
                RaisePropertyChanged("Desconto");
            }
        }

        int quantidadeRemedios;
        /// <summary>
        /// Stored as "QuantidadeItems" in the database even though the property name differs.
        /// </summary>
        [JsonProperty("QuantidadeItems")]
        public int QuantidadeRemedios
        {
            get { return quantidadeRemedios; }
            set
            {
                quantidadeRemedios = value;
                RaisePropertyChanged("QuantidadeRemedios");
            }
        }

        [JsonProperty("Frete")]
        public string Frete { get; set; }

        [JsonProperty("DrogariaComprar")]
        public string DrogariaComprar { get; set; }

        [JsonProperty("DrogariaKey")]
        public string DrogariaKey { get; set; }

        string subTotal;
        [JsonProperty("SubTotal")]
        public string SubTotal
        {
            get { return subTotal; }
            set
            {
                subTotal = value;
                RaisePropertyChanged("SubTotal");
            }
        }

        public double ValorDinheiro { get; set; }

        ObservableCollection<Remedios> listaRemedios;
        [JsonProperty("ListaRemedios")]
        public ObservableCollection<Remedios> ListaRemedios
        {
            get { return listaRemedios; }
            set
            {
                listaRemedios = value;
                RaisePropertyChanged("ListaRemedios");
            }
        }

        public string TipoPagamento { get; set; }

        public Endereco EnderecoInformado { get; set; }

        public Cliente InfoCliente { get; set; }

        /// <summary>
        /// Defaults to the construction time. Deserializing a stored order overwrites it when the
        /// field is present.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        /// <summary>
        /// True only when the player's node holds at least one order. A null result from OnceAsync
        /// compares as false.
        /// </summary>
        public async Task<bool> PedidosAtivosAsync()
        {
            try
            {
                // Asks OneSignalUtil for the player ID only when none is cached. The path below
                // uses whatever value is present afterwards.
                if (string.IsNullOrEmpty(OneSignalUtil.PlayerID))
                    OneSignalUtil.GetPlayerID();

                return (await FirebaseService.OnceAsync<Pedidos>($"Pedidos/{OneSignalUtil.PlayerID}"))?.Count > 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<bool> DeletePedidosAsync()
        {
            try
            {

                // Returns false without deleting when the device is offline.
                if (!await FirebaseService.Autenticar())
                    return false;

                // Removes the player's whole node, which deletes all of their orders at once.
                await FirebaseService.firebase
                .Child($"Pedidos/{OneSignalUtil.PlayerID}")
                .WithAuth(FirebaseService.AuthToken)
                .DeleteAsync().ConfigureAwait(false);

                GC.Collect();
                return true;

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<bool> DeletePedido(string id)
        {
            try
            {

                if (!await FirebaseService.Autenticar())
                    return false;

                // Removes one order, addressed by the key that SetID stored as Id.
                await FirebaseService.firebase
                .Child($"Pedidos/{OneSignalUtil.PlayerID}/{id}")
                .WithAuth(FirebaseService.AuthToken)
                .DeleteAsync().ConfigureAwait(false);

                GC.Collect();
                return true;

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the current PlayerID without first fetching it, unlike PedidosAtivosAsync. It
        /// returns null on failure.
        /// </summary>
        public async Task<ObservableCollection<Pedidos>> GetPedidosAsync() =>
            await FirebaseService.OnceAsync<Pedidos>($"Pedidos/{OneSignalUtil.PlayerID}");
    }
}
