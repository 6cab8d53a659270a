/*
 * Declares a service that reports a Xamarin.Forms font's height in two units.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Contracts
{
	public interface IFontManager
	{
	    double GetHeightDP(Font font);
	    double GetHeightPX(Font font);
    }
}
