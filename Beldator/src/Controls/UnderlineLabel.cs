/*
 * A Label subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace Beldator.Controls
{
    public class UnderlineLabel : Label { }

}
