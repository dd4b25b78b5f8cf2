/*
 * Quote request that groups the medicines, prescription photos and target pharmacies with a
 * delivery time, a note and a total. The total is kept as a string.
 */
using System;
using System.Collections.ObjectModel;

namespace Beldator.Models
{
    public class Orcamento : IBaseModel
    {
        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        /// <summary>
        /// A getter-only value serialized from the clock at send time. Reading a record back does
        /// not restore it.
        /// </summary>
        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        public string NomeTitulo { get; set; }

        public string TempoEntrega { get; set; }

        public string Nota { get; set; }
        public string ValorTotal { get; set; }
        public string PlayerID { get; set; }

        public string Localidade { get; set; }

        public ObservableCollection<Remedios> ListaRemedios { get; set; }

        public ObservableCollection<Receita> ListaReceitas { get; set; }

        public ObservableCollection<Drogarias> ListaDrogarias { get; set; }

    }
}
