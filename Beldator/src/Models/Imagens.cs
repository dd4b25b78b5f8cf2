/*
 * Plain pair of a photo string and its quantity.
 */
namespace Beldator.Models
{
    public class Imagens
    {
        public string Foto { get; set; }

        public int Quantidade { get; set; }
    }
}
