/*
 * View models for rows of a header-and-items list. Every row has text and an optional user id that
 * yields an avatar image. Content rows add secondary text and a selection callback. Expandable
 * content rows also carry an opened flag.
 */
using System;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Services;

namespace Melvidex.Mobile.ViewModels
{
	public abstract class HeadersItemsListViewCellViewModel
	{
		public string Text { get; set; }
		public Guid? UserId { get; set; }
		public ImageSource GravatarUri
		{
			get
			{
				// Rows without a user id show no avatar.
				if (UserId == null) return null;
				// The avatar is requested at 40 dp converted to device pixels and cached for 30
				// seconds.
				var grav_url = UrlService.GetUserAvatar((Guid)UserId, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));
				return new UriImageSource { Uri = new Uri(grav_url), CachingEnabled = true, CacheValidity = new TimeSpan(0, 0, 30) };
			}
		}
	}

	public class HeadersItemsListViewHeaderCellViewModel : HeadersItemsListViewCellViewModel
	{
	}

	public abstract class HeadersItemsListViewBaseContentCellViewModel : HeadersItemsListViewCellViewModel
	{
		public string SecondaryText { get; set; }
		public Action OnSelected { get; set; }
	}

	public class HeadersItemsListViewContentCellViewModel : HeadersItemsListViewBaseContentCellViewModel
	{
		public bool Opened { get; set; }
	}

	public class HeadersItemsListViewIndentedCellViewModel : HeadersItemsListViewBaseContentCellViewModel
	{
	}
}
