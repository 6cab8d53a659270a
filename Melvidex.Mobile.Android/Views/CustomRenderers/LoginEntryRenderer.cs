/*
 * Entry renderer that adds nothing to BaseEntryRenderer.
 */
using Android.Content;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class LoginEntryRenderer : BaseEntryRenderer
	{
		public LoginEntryRenderer(Context context) : base(context)
		{
		}
	}
}
