/*
 * Discount coupon record holding a code and a numeric value.
 */
using System;
using System.Threading.Tasks;
using Beldator.Services;
using Beldator.Utils;
using System.Collections.ObjectModel;

namespace Beldator.Models
{
    public class CupomDesconto : IBaseModel
    {

        public string Id { get; set; }

        public void SetID(string id) => Id = id;

        public string DataHora => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        public string Codigo { get; set; }

        public double Valor { get; set; }

        /// <summary>
        /// Reads every child of the "CupomDesconto" node and uses no instance state. It yields
        /// null, not an empty list, when FirebaseService.OnceAsync fails.
        /// </summary>
        public async Task<ObservableCollection<CupomDesconto>> GetCupons() => 
            await FirebaseService.OnceAsync<CupomDesconto>("CupomDesconto");
    }
}
