/*
 * Provides a generic Android list adapter over a mutable item list. Subclasses must assign
 * TableItems and ListView before the adapter is used. Edits go straight to that list, and
 * NotifyElementLoadMore asks the list view for more data when the edge row is bound.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public abstract class BaseListViewAdapter<T> : BaseAdapter<T>
	{
		/// <summary>
		/// Resolved again through DependencyService on every access.
		/// </summary>
		protected IContainer MelvidexContainer => DependencyService.Get<IContainer>();

		protected ImageLoaderService ImageLoaderService => (ImageLoaderService)MelvidexContainer.Resolve<IImageLoaderService>();

		protected virtual bool IsTopToBottom => true;

		protected Activity Context { get; private set; }

		protected IList<T> TableItems { get; set; }

		/// <summary>
		/// Returns 0 while TableItems is unset, whereas Count needs TableItems assigned.
		/// </summary>
		public int TableItemsCount => TableItems?.Count ?? 0;

		public BaseListView ListView { get; protected set; }

		protected BaseListViewAdapter(Activity context)
		{
			Context = context;
		}

		/// <summary>
		/// Unlike RefillList, this does not notify the view, so the caller must call
		/// NotifyDataSetChanged.
		/// </summary>
		public void InsertItem(int index, T item)
		{
			TableItems.Insert(index, item);
		}

		public void RemoveItem(int index)
		{
			TableItems.RemoveAt(index);
		}

		/// <summary>
		/// Contents are copied into the existing TableItems instance rather than replacing it.
		/// </summary>
		public void RefillList(List<T> items)
		{
			TableItems.Clear();
			foreach (T n in items)
			{
				TableItems.Add(n);
			}

			NotifyDataSetChanged();
		}

		public override T this[int index] => TableItems[index];

		public override bool IsEnabled(int position)
		{
			return true;
		}

		/// <summary>
		/// Ids equal positions, so they shift after InsertItem or RemoveItem.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count => TableItems.Count;

		/// <summary>
		/// For example, with count 20 and top-to-bottom order, only row 19 triggers loading.
		/// Bottom-to-top lists trigger on row 0.
		/// </summary>
		protected void NotifyElementLoadMore(int row, int count)
		{
			if (IsTopToBottom)
			{
				if (row == count - 1)
				{
					ListView.InvokeNotifyLoadMoreData();
				}
			}
			else
			{
				if (row == 0)
				{
					ListView.InvokeNotifyLoadMoreData();
				}
			}
		}
	}
}
