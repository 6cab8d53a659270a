/*
 * A ViewCell subtype with no added members; only its type differs.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class DisclosureCell : ViewCell
    {
        public DisclosureCell()
        {
        }
    }
}
