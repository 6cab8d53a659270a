// Stands in for Xamarin.Forms (ListView, cells, DataTemplate).
// A small working replacement: the list makes one cell per item from its template, with the item as BindingContext; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public class DataTemplate
	{
		readonly Func<object> loadTemplate;
		readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
		readonly Dictionary<BindableProperty, BindingBase> bindings = new Dictionary<BindableProperty, BindingBase>();

		protected DataTemplate() { }
		public DataTemplate(Type type) { loadTemplate = () => Activator.CreateInstance(type); }
		public DataTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }

		public void SetValue(BindableProperty property, object value) => values[property] = value;
		public void SetBinding(BindableProperty property, BindingBase binding) => bindings[property] = binding;

		public object CreateContent()
		{
			// A DataTemplateSelector has no load function because it is built through the
			// protected constructor, so calling this on one ends in a NullReferenceException;
			// Forms throws InvalidOperationException when CreateContent is called on a selector.
			var content = loadTemplate();
			if (content is BindableObject b)
			{
				foreach (var v in values)
					b.SetValue(v.Key, v.Value);
				foreach (var bd in bindings)
					b.SetBinding(bd.Key, bd.Value);
			}
			return content;
		}

		internal virtual DataTemplate Select(object item, BindableObject container) => this;
	}

	public abstract class DataTemplateSelector : DataTemplate
	{
		public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);
		protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
		internal override DataTemplate Select(object item, BindableObject container) => SelectTemplate(item, container);
	}

	public abstract class Cell : Element
	{
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(Cell), true);

		double height = -1;

		protected Cell()
		{
			ContextActions = OwnedCollection<MenuItem>();
		}

		public IList<MenuItem> ContextActions { get; }
		public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
		/// <summary>
		/// The setter raises PropertyChanged on every assignment, even when the value is the same,
		/// while Forms returns early when the height is unchanged.
		/// </summary>
		public double Height { get => height; set { height = value; OnPropertyChanged(); } }

		public event EventHandler Appearing;
		public event EventHandler Disappearing;
		public event EventHandler Tapped;

		protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
		protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
		protected internal virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendAppearing() => OnAppearing();
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendDisappearing() => OnDisappearing();
	}

	[ContentProperty("View")]
	public class ViewCell : Cell
	{
		View view;

		public View View
		{
			get => view;
			set
			{
				if (view == value)
					return;
				OnPropertyChanging();
				RemoveOwned(view);
				view = value;
				AddOwned(view);
				OnPropertyChanged();
			}
		}
	}

	public class TextCell : Cell
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TextCell), null);
		public static readonly BindableProperty DetailProperty = BindableProperty.Create("Detail", typeof(string), typeof(TextCell), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(TextCell), Color.Default);
		public static readonly BindableProperty DetailColorProperty = BindableProperty.Create("DetailColor", typeof(Color), typeof(TextCell), Color.Default);
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(TextCell), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TextCell), null);

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

		protected internal override void OnTapped()
		{
			base.OnTapped();
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
		}
	}

	public class ItemTappedEventArgs : EventArgs
	{
		public ItemTappedEventArgs(object group, object item) { Group = group; Item = item; }
		public object Group { get; }
		public object Item { get; }
	}

	public class SelectedItemChangedEventArgs : EventArgs
	{
		public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
		public object SelectedItem { get; }
	}

	public sealed class ItemVisibilityEventArgs : EventArgs
	{
		public ItemVisibilityEventArgs(object item) { Item = item; }
		public object Item { get; }
	}

	public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
			propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).ItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
			propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).Realize());

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

		void ItemsSourceChanged(IEnumerable old, IEnumerable now)
		{
			if (old is INotifyCollectionChanged oldNcc)
				oldNcc.CollectionChanged -= OnCollectionChanged;
			if (now is INotifyCollectionChanged ncc)
				ncc.CollectionChanged += OnCollectionChanged;
			Realize();
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Device.RunOrPost(Realize);

		internal abstract void Realize();
	}

	public class ListView : ItemsView<Cell>
	{
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
			propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n)));
		public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create("HasUnevenRows", typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty RowHeightProperty = BindableProperty.Create("RowHeight", typeof(int), typeof(ListView), -1);
		public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create("IsGroupingEnabled", typeof(bool), typeof(ListView), false,
			propertyChanged: (b, o, n) => ((ListView)b).Realize());
		public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create("GroupHeaderTemplate", typeof(DataTemplate), typeof(ListView), null);
		public static readonly BindableProperty HeaderProperty = BindableProperty.Create("Header", typeof(object), typeof(ListView), null,
			propertyChanged: (b, o, n) => ((ListView)b).SwapOwned(o, n));
		public static readonly BindableProperty FooterProperty = BindableProperty.Create("Footer", typeof(object), typeof(ListView), null,
			propertyChanged: (b, o, n) => ((ListView)b).SwapOwned(o, n));
		public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create("SeparatorVisibility", typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
		public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create("SeparatorColor", typeof(Color), typeof(ListView), Color.Default);
		public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create("IsPullToRefreshEnabled", typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create("IsRefreshing", typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
		public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create("RefreshCommand", typeof(ICommand), typeof(ListView), null);

		readonly List<Cell> templatedItems = new List<Cell>();
		readonly List<object> rowItems = new List<object>();
		readonly List<object> rowGroups = new List<object>();

		public ListView() { }
		/// <summary>
		/// The strategy is only stored, and this stub builds a fresh cell for every item whatever
		/// its value, while Forms reuses cells under RecycleElement.
		/// </summary>
		public ListView(ListViewCachingStrategy strategy) { CachingStrategy = strategy; }

		public ListViewCachingStrategy CachingStrategy { get; }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
		public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
		public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
		public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
		public BindingBase GroupDisplayBinding { get; set; }
		public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
		public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
		public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
		public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
		public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
		public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
		public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }

		public IReadOnlyList<Cell> TemplatedItems => templatedItems;

		public event EventHandler<ItemTappedEventArgs> ItemTapped;
		public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
		public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
		public event EventHandler Refreshing;

		public void BeginRefresh()
		{
			IsRefreshing = true;
			Refreshing?.Invoke(this, EventArgs.Empty);
			var cmd = RefreshCommand;
			if (cmd != null && cmd.CanExecute(null))
				cmd.Execute(null);
		}

		public void EndRefresh() => IsRefreshing = false;

		/// <summary>
		/// Both overloads ignore their arguments and do nothing here, while Forms scrolls the row
		/// holding the item into view.
		/// </summary>
		public void ScrollTo(object item, ScrollToPosition position, bool animated) { }
		public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) { }

		protected virtual Cell CreateDefault(object item) => new TextCell { Text = item?.ToString() };

		Cell Make(DataTemplate template, object item, Func<object, Cell> fallback)
		{
			var cell = template != null ? template.Select(item, this).CreateContent() as Cell : fallback(item);
			if (cell == null)
				return null;
			cell.BindingContext = item;
			AddOwned(cell);
			return cell;
		}

		/// <summary>
		/// Every call drops all cells and builds new ones from the whole source. So after any
		/// change to ItemsSource, its collection, ItemTemplate or IsGroupingEnabled, cells taken
		/// earlier from TemplatedItems are no longer the list's rows. Forms updates only the rows
		/// that a collection change touches.
		/// </summary>
		internal override void Realize()
		{
			foreach (var c in templatedItems)
				RemoveOwned(c);
			templatedItems.Clear();
			rowItems.Clear();
			rowGroups.Clear();
			var source = ItemsSource;
			if (source == null)
				return;
			foreach (var entry in source.Cast<object>().ToList())
			{
				if (IsGroupingEnabled)
				{
					var header = Make(GroupHeaderTemplate, entry, g => {
						var cell = new TextCell();
						if (GroupDisplayBinding != null)
							cell.SetBinding(TextCell.TextProperty, GroupDisplayBinding);
						else
							cell.Text = g?.ToString();
						return cell;
					});
					Add(header, null, entry);
					foreach (var item in ((IEnumerable)entry).Cast<object>().ToList())
						Add(Make(ItemTemplate, item, CreateDefault), item, entry);
				}
				else
					Add(Make(ItemTemplate, entry, CreateDefault), entry, null);
			}
		}

		void Add(Cell cell, object item, object group)
		{
			if (cell == null)
				return;
			templatedItems.Add(cell);
			rowItems.Add(item);
			rowGroups.Add(group);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void NotifyRowTapped(int index, Cell cell = null)
		{
			if (index < 0 || index >= templatedItems.Count)
				return;
			cell = cell ?? templatedItems[index];
			var item = rowItems[index];
			if (item == null || !cell.IsEnabled)
				return;
			SetValueCore(SelectedItemProperty, item, false);
			cell.OnTapped();
			ItemTapped?.Invoke(this, new ItemTappedEventArgs(rowGroups[index], item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendCellAppearing(Cell cell)
		{
			int i = templatedItems.IndexOf(cell);
			cell.SendAppearing();
			if (i >= 0 && rowItems[i] != null)
				ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(rowItems[i]));
		}
	}
}
