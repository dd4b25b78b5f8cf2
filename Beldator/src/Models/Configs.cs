/*
 * Configuration record. Raio is compared against kilometre distances when filtering nearby
 * pharmacies.
 */
namespace Beldator.Models
{
    public class Configs : IBaseModel
    {
        public Configs() { }

        public string Id { get; set; }

        public void SetID(string id) => Id = id;
        public int Raio { get; set; }
    }
}
