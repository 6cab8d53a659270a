/*
 * Binds a Xamarin.Forms BaseListView element to a native Android ListView, while subclasses create
 * the control, the adapter and the refill logic. When a new element attaches, the control is
 * built, dividers are applied and the adapter is set before any element events are subscribed,
 * because every handler reads Control and casts Control.Adapter. Single-item adds and removes from
 * the element's collection are applied to the adapter on the main thread. A whole-list change
 * refills the adapter and tries to keep the same row on screen. Handlers are detached from the old
 * element on swap and from the current one on dispose.
 */
using System;
using System.Collections.Specialized;
using Android.App;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Views;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	// https://github.com/xamarin/Xamarin.Forms/blob/master/Xamarin.Forms.Platform.Android/Renderers/ListViewRenderer.cs

	public abstract class BaseListViewRenderer<TListView, TItem> : ViewRenderer<TListView, global::Android.Widget.ListView> where TListView : BaseListView
	{
		/// <summary>
		/// Returns null until a subclass's SetupNativeControl has set Control.
		/// </summary>
		public global::Android.Widget.ListView GetNativeListView()
		{
			return Control;
		}

		protected override void OnElementChanged(ElementChangedEventArgs<TListView> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement != null)
			{
				UnsubscribeElement(e.OldElement);
			}

			if (e.NewElement != null)
			{
				// Must create Control first, since UpdateDividers below writes to it.
				SetupNativeControl();

				UpdateDividers();

				// The adapter set here must derive from BaseListViewAdapter<TItem>, because every
				// handler casts Control.Adapter to that type.
				SetupAdapter();

				Element.CollectionChanged += HandleCollectionChanged;
				Element.ListChanged += HandleListChanged;
				Element.RendererUnselectAllItems += RendererUnselectAllItems;
			}
		}

		/// <summary>
		/// Used both on element swap and in Dispose, so the element keeps no handlers pointing at
		/// this renderer.
		/// </summary>
		private void UnsubscribeElement(TListView element)
		{
			element.CollectionChanged -= HandleCollectionChanged;
			element.ListChanged -= HandleListChanged;
			element.RendererUnselectAllItems -= RendererUnselectAllItems;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Element != null)
			{
				UnsubscribeElement(Element);
			}
			base.Dispose(disposing);
		}

		protected abstract void SetupNativeControl();
		protected abstract void SetupAdapter();

		protected Activity Activity => Context as Activity;

		/// <summary>
		/// ClearChoices drops the checked state, and NotifyDataSetChanged redraws the rows so their
		/// selected look goes away.
		/// </summary>
		private void RendererUnselectAllItems(object sender, EventArgs e)
		{
			Control.ClearChoices();
			((BaseListViewAdapter<TItem>)Control.Adapter).NotifyDataSetChanged();
		}

		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == BaseListView.DividerColorProperty.PropertyName || e.PropertyName == BaseListView.HasDividersProperty.PropertyName)
			{
				UpdateDividers();
			}
		}

		void UpdateDividers()
		{	
			// A one-dp divider in the element's colour, or no divider and zero height.
			if (Element.HasDividers)
			{
				Control.Divider = new ColorDrawable(Element.DividerColor.ToAndroid());
				Control.DividerHeight = AndroidConverters.ConvertDPToPixels(1);
			}
			else
			{
				Control.Divider = null;
				Control.DividerHeight = 0;
			}
		}

		void HandleListChanged(object sender, EventArgs e)
		{
			// The event may be raised off the UI thread, so the refill is queued onto the main
			// thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				RefillAdapter();
			});
		}

		protected void RefillAdapter()
		{
			// Only do this when Control and Element is not null

			if (Control != null && Element != null)
			{
				// AlwaysScroll makes the ListView jump to the end when its data changes.
				if (Element.ScrollOnReload)
				{
					Control.TranscriptMode = TranscriptMode.AlwaysScroll;
				}
				else
				{
					Control.TranscriptMode = TranscriptMode.Disabled;
				}

				var currentListViewAdapter = (BaseListViewAdapter<TItem>)Control.Adapter;

				// Captures a scroll anchor: the first visible row and its pixel offset below the
				// top padding, which is negative when that row is partly scrolled off.
				int oldCount = currentListViewAdapter.TableItemsCount;
				int index = Control.FirstVisiblePosition;
				var indexView = Control.GetChildAt(0);
				var top = indexView == null ? 0 : (indexView.Top - Control.PaddingTop);

				RefillList();

				// Shifts the anchor by the number of rows added. For example, row 5 visible, 20
				// items becoming 23 gives newIndex 8.
				int newIndex = index + (currentListViewAdapter.TableItemsCount - oldCount);

				if (!Element.ScrollOnReload)
				{
					// Only work, if newIndex is still visible
					if (newIndex > 0 && newIndex < currentListViewAdapter.TableItemsCount)
					{
						// Puts the same row back at the same pixel offset. The condition skips
						// index 0 and any index past the end.
						Control.SetSelectionFromTop(newIndex, top);
					}
				}
			}
		}

		/// <summary>
		/// Must update the adapter already on Control, since RefillAdapter reads its new count
		/// afterwards.
		/// </summary>
		protected abstract void RefillList();

		void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Returns silently when there is no control or adapter to update.
			if (Control == null || Control.Adapter == null) // Weird control crash, not sure why this is right now, perhaps change and clicking at the same time. Only started after changing from RefreshView to DynamicTableView
				return;

			// Reset, Replace and Move go to virtual methods that throw NotSupportedException
			// unless a subclass overrides them.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					OnSourceCollectionAdd(e);
					break;
				case NotifyCollectionChangedAction.Reset:
					OnSourceCollectionReset(e);
					break;
				case NotifyCollectionChangedAction.Remove:
					OnSourceCollectionRemove(e);
					break;
				case NotifyCollectionChangedAction.Replace:
					OnSourceCollectionReplace(e);
					break;
				case NotifyCollectionChangedAction.Move:
					OnSourceCollectionMove(e);
					break;
			}
		}

		protected void OnSourceCollectionAdd(NotifyCollectionChangedEventArgs e)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if (Control != null && Control.Adapter != null)
				{
					// A single null item being added turns auto-scroll off. Any other add scrolls
					// to the end.
					if (e.NewItems.Count == 1 && e.NewItems[0] == null)
					{
						Control.TranscriptMode = TranscriptMode.Disabled;
					}
					else
					{
						Control.TranscriptMode = TranscriptMode.AlwaysScroll;
					}

					var currentListViewAdapter = (BaseListViewAdapter<TItem>)Control.Adapter;
					// Only NewItems[0] is inserted, at NewStartingIndex.
					currentListViewAdapter.InsertItem(e.NewStartingIndex, (TItem)e.NewItems[0]);
					currentListViewAdapter.NotifyDataSetChanged();
				}
			});
		}

		protected void OnSourceCollectionRemove(NotifyCollectionChangedEventArgs e)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if (Control != null && Control.Adapter != null)
				{
					var currentListViewAdapter = (BaseListViewAdapter<TItem>)Control.Adapter;
					// Removes the one row at OldStartingIndex.
					currentListViewAdapter.RemoveItem(e.OldStartingIndex);
					currentListViewAdapter.NotifyDataSetChanged();
				}
			});
		}

		/// <summary>
		/// Subclasses override this to support a reset.
		/// </summary>
		protected virtual void OnSourceCollectionReset(NotifyCollectionChangedEventArgs e)
		{
			throw new NotSupportedException();
		}

		protected virtual void OnSourceCollectionReplace(NotifyCollectionChangedEventArgs e)
		{
			throw new NotSupportedException();
		}

		protected virtual void OnSourceCollectionMove(NotifyCollectionChangedEventArgs e)
		{
			throw new NotSupportedException();
		}
	}
}
