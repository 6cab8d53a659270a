/*
 * Adds a bottom bar to the navigation page, inflated from the BottomMenu layout when a
 * MelvidexNavigationPage is attached. The bar holds one tab per BottomMenuItems entry, the DND and
 * offline banners, and a badge on the Messages tab. The page drives it in two ways: through events
 * that show the bar, hide it or clean it up, and through bindable properties, which
 * OnElementPropertyChanged maps to the matching update method. Once cleanup runs, the bar is gone
 * and property changes are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	/// <summary>
	/// The bottom tab bar under the app's navigation page: a tab for each of the page's BottomMenuItems (the current root's
	/// marked), the unread badge on Messages, and the DND and offline banners above the tabs.
	/// </summary>
	public class MelvidexNavigationPageRenderer : NavigationPageRenderer
	{
		/// <summary>
		/// Holds the tabs by menu. A duplicate menu in BottomMenuItems replaces the entry here,
		/// though both tabs stay in the layout.
		/// </summary>
		readonly Dictionary<BottomMenu, AView> _tabs = new Dictionary<BottomMenu, AView>();
		AView _bottomMenu;
		TextView _dndBannerTextView;
		TextView _offlineTextView;
		/// <summary>
		/// Stays null when no item is Messages, and BadgeHelper then does nothing.
		/// </summary>
		ImageView _badgeImageView;

		public MelvidexNavigationPageRenderer(Context context) : base(context)
		{
		}

		MelvidexNavigationPage Page => (MelvidexNavigationPage)Element;

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.NavigationPage> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement is MelvidexNavigationPage page)
			{
				var inflater = LayoutInflater.From(Context);
				_bottomMenu = inflater.Inflate(Resource.Layout.BottomMenu, this, false);
				_dndBannerTextView = _bottomMenu.FindViewById<TextView>(Resource.Id.DNDBannerTextView);
				_offlineTextView = _bottomMenu.FindViewById<TextView>(Resource.Id.OfflineTextView);
				var tabsLayout = _bottomMenu.FindViewById<LinearLayout>(Resource.Id.BottomMenuTabsLayout);

				// Each item pairs the menu (Item1) with the tab label (Item2).
				foreach (var item in page.BottomMenuItems)
				{
					var menu = item.Item1;
					var tab = inflater.Inflate(Resource.Layout.BottomMenuItem, tabsLayout, false);
					tab.FindViewById<TextView>(Resource.Id.BottomMenuItemTextView).Text = item.Item2;
					tab.Click += (sender, args) => OnTabClicked(menu);
					if (menu == BottomMenu.Messages)
					{
						_badgeImageView = tab.FindViewById<ImageView>(Resource.Id.BottomMenuItemBadgeImageView);
					}
					tabsLayout.AddView(tab);
					_tabs[menu] = tab;
				}
				AddView(_bottomMenu);

				page.RendererShowBottomMenu += OnShowBottomMenu;
				page.RendererHideBottomMenu += OnHideBottomMenu;
				page.RendererOnCleanupAndroid += OnCleanupAndroid;

				// The badge, banners and tabs are set to the page's current state before the
				// page's RendererInitialized is called.
				UpdateBadgeCount();
				UpdateOnlineStatus();
				UpdateDNDBanner();
				UpdateOverlay();

				page.RendererInitialized();
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			// This is null before the bar is built and after cleanup, when there is nothing to
			// update.
			if (_bottomMenu == null)
				return;

			if (e.PropertyName == MelvidexNavigationPage.BadgeCountProperty.PropertyName)
				UpdateBadgeCount();
			else if (e.PropertyName == MelvidexNavigationPage.OnlineStatusProperty.PropertyName)
				UpdateOnlineStatus();
			else if (e.PropertyName == MelvidexNavigationPage.IsDNDEnabledProperty.PropertyName)
				UpdateDNDBanner();
			else if (e.PropertyName == MelvidexNavigationPage.OverlayVisibleProperty.PropertyName)
				UpdateOverlay();
		}

		void OnTabClicked(BottomMenu menu)
		{
			// Menu values other than these four do nothing.
			switch (menu)
			{
				case BottomMenu.Messages:
					Page.GoToMessagePage();
					break;
				case BottomMenu.Directory:
					Page.GoToDirectoryPage();
					break;
				case BottomMenu.Patients:
					Page.GoToPatientCensusPage();
					break;
				case BottomMenu.Preferences:
					Page.GoToPreferencePage();
					break;
			}
		}

		void OnShowBottomMenu(object sender, EventArgs e)
		{
			// Only the tab of the current root page is selected and given the selected text
			// colour; all the others get the normal colour.
			var current = Page.CurrentRootPageBottomMenu;
			foreach (var tab in _tabs)
			{
				tab.Value.Selected = tab.Key == current;
				tab.Value.FindViewById<TextView>(Resource.Id.BottomMenuItemTextView).SetTextColor(tab.Key == current
					? ColorResources.BottomMenuButtonTextColorSelected.ToAndroid()
					: ColorResources.BottomMenuButtonTextColor.ToAndroid());
			}
			_bottomMenu.Visibility = ViewStates.Visible;
		}

		void OnHideBottomMenu(object sender, EventArgs e)
		{
			// Gone rather than Invisible, so the hidden bar takes no space.
			_bottomMenu.Visibility = ViewStates.Gone;
		}

		// The page is let go: its events are unhooked and the bar leaves the screen.
		void OnCleanupAndroid(object sender, EventArgs e)
		{
			var page = Page;
			// Unhooking stops the page's events from reaching this renderer, including a second
			// cleanup.
			page.RendererShowBottomMenu -= OnShowBottomMenu;
			page.RendererHideBottomMenu -= OnHideBottomMenu;
			page.RendererOnCleanupAndroid -= OnCleanupAndroid;
			RemoveView(_bottomMenu);
			_tabs.Clear();
			_bottomMenu = null;
			_badgeImageView = null;
		}

		void UpdateBadgeCount()
		{
			BadgeHelper.UpdateBadgeCount(Page.BadgeCount, _badgeImageView);
		}

		void UpdateOnlineStatus()
		{
			_offlineTextView.Visibility = Page.OnlineStatus ? ViewStates.Gone : ViewStates.Visible;
		}

		void UpdateDNDBanner()
		{
			_dndBannerTextView.Visibility = Page.IsDNDEnabled ? ViewStates.Visible : ViewStates.Gone;
		}

		// While an overlay covers the bar, its tabs take no taps.
		void UpdateOverlay()
		{
			foreach (var tab in _tabs.Values)
			{
				tab.Enabled = !Page.OverlayVisible;
			}
		}
	}
}
