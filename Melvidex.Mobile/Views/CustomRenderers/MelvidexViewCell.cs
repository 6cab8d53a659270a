/*
 * A ViewCell subclass that adds nothing; its constructor is empty.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MelvidexViewCell : ViewCell
    {
        public MelvidexViewCell()
        {
        }
    }
}
