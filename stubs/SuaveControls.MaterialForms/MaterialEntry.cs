// Stand-in for SuaveControls.MaterialForms: an Entry with the accent colour that the XAML sets.
using Xamarin.Forms;

namespace SuaveControls.MaterialForms
{
    public class MaterialEntry : Entry
    {
        public Color AccentColor { get; set; }
    }
}
