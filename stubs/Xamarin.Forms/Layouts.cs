// Stands in for Xamarin.Forms (VisualElement, View, layouts, gestures, animations as completed no-ops).
// A small working replacement: it keeps the tree and the requested sizes, and an AbsoluteLayout places its children by their
// layout bounds and flags (again when they change), a ContentView its content; it measures nothing (a view's size is the
// one it requests) and draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
	/// <summary>
	/// Visual elements keep their requested and laid-out sizes as bindable properties.
	/// Layout(Rectangle) stores a position and size, and when the size changes OnSizeAllocated lets
	/// a Layout place its children through LayoutChildren. Children become owned as they enter or
	/// leave a layout's Children list, a gesture list or a Content property, so their parent and
	/// inherited binding context follow them. Attached properties, set through the layouts' static
	/// helpers and list Add overloads, carry each child's grid cell, absolute bounds or relative
	/// constraints.
	/// </summary>
	public class FocusEventArgs : EventArgs
	{
		public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
		public VisualElement VisualElement { get; }
		public bool IsFocused { get; }
	}

	public struct SizeRequest
	{
		public SizeRequest(Size request) { Request = request; Minimum = request; }
		public Size Request { get; set; }
		public Size Minimum { get; set; }
	}

	public class VisualElement : Element
	{
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create("IsVisible", typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty OpacityProperty = BindableProperty.Create("Opacity", typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(VisualElement), Color.Default);
		public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create("WidthRequest", typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create("HeightRequest", typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create("InputTransparent", typeof(bool), typeof(VisualElement), false);
		public static readonly BindableProperty TranslationXProperty = BindableProperty.Create("TranslationX", typeof(double), typeof(VisualElement), 0d);
		public static readonly BindableProperty ScaleProperty = BindableProperty.Create("Scale", typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create("IsFocused", typeof(bool), typeof(VisualElement), false);
		public static readonly BindableProperty WidthProperty = BindableProperty.Create("Width", typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty HeightProperty = BindableProperty.Create("Height", typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty XProperty = BindableProperty.Create("X", typeof(double), typeof(VisualElement), 0d);
		public static readonly BindableProperty YProperty = BindableProperty.Create("Y", typeof(double), typeof(VisualElement), 0d);

		ResourceDictionary resources;

		public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
		public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
		public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
		public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
		public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
		public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
		public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
		public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
		public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
		public bool IsFocused => (bool)GetValue(IsFocusedProperty);
		/// <summary>
		/// Until the element is laid out this falls back to WidthRequest, which is -1 when nothing
		/// is requested, whereas Forms keeps Width at -1 until layout whatever the request.
		/// </summary>
		public double Width => IsSet(WidthProperty) ? (double)GetValue(WidthProperty) : WidthRequest;
		public double Height => IsSet(HeightProperty) ? (double)GetValue(HeightProperty) : HeightRequest;
		public double X => (double)GetValue(XProperty);
		public double Y => (double)GetValue(YProperty);
		public Rectangle Bounds => new Rectangle(X, Y, Width, Height);

		public ResourceDictionary Resources { get => resources ?? (resources = new ResourceDictionary()); set => resources = value; }
		internal ResourceDictionary ResourcesIfAny => resources;

		public IList<Behavior> Behaviors { get; }

		public INavigation Navigation => NavigationProxy.For(this);

		public event EventHandler<FocusEventArgs> Focused;
		public event EventHandler<FocusEventArgs> Unfocused;

		public VisualElement()
		{
			var behaviors = new ObservableCollection<Behavior>();
			behaviors.CollectionChanged += (s, e) => {
				if (e.OldItems != null)
					foreach (Behavior b in e.OldItems)
						b.DetachFrom(this);
				if (e.NewItems != null)
					foreach (Behavior b in e.NewItems)
						b.AttachTo(this);
			};
			Behaviors = behaviors;
		}

		/// <summary>
		/// Always succeeds and marks the element focused, since there is no platform view to
		/// refuse, whereas Forms returns whether focus was really taken.
		/// </summary>
		public bool Focus()
		{
			if (!IsFocused)
			{
				SetValue(IsFocusedProperty, true);
				Focused?.Invoke(this, new FocusEventArgs(this, true));
			}
			return true;
		}

		public void Unfocus()
		{
			if (!IsFocused)
				return;
			SetValue(IsFocusedProperty, false);
			Unfocused?.Invoke(this, new FocusEventArgs(this, false));
		}

		/// <summary>
		/// Ignores both constraints and the flags, so IncludeMargins adds no margin. It gives back
		/// the requested size, or the laid-out size where none is requested, never below zero.
		/// Forms gets the size from the platform renderer and adds the margins under
		/// IncludeMargins.
		/// </summary>
		public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None) =>
			new SizeRequest(new Size(Math.Max(0, WidthRequest >= 0 ? WidthRequest : Width), Math.Max(0, HeightRequest >= 0 ? HeightRequest : Height)));

		public void Layout(Rectangle bounds)
		{
			bool sizeChanged = bounds.Width != Width || bounds.Height != Height;
			SetValue(XProperty, bounds.X);
			SetValue(YProperty, bounds.Y);
			SetValue(WidthProperty, bounds.Width);
			SetValue(HeightProperty, bounds.Height);
			if (sizeChanged)
			{
				OnSizeAllocated(bounds.Width, bounds.Height);
			}
		}

		protected virtual void OnSizeAllocated(double width, double height) { }

		public virtual SizeRequest GetSizeRequest(double widthConstraint, double heightConstraint) => Measure(widthConstraint, heightConstraint);

		protected virtual void InvalidateMeasure() { }
	}

	[Flags]
	public enum MeasureFlags { None = 0, IncludeMargins = 1 }

	public class View : VisualElement
	{
		public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create("HorizontalOptions", typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
		public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create("VerticalOptions", typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
		public static readonly BindableProperty MarginProperty = BindableProperty.Create("Margin", typeof(Thickness), typeof(View), default(Thickness));

		public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
		public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
		public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

		public IList<IGestureRecognizer> GestureRecognizers { get; }

		public View()
		{
			GestureRecognizers = OwnedCollection<IGestureRecognizer>();
		}
	}

	public interface IGestureRecognizer { }

	public class GestureRecognizer : Element, IGestureRecognizer { }

	public sealed class TapGestureRecognizer : GestureRecognizer
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(TapGestureRecognizer), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TapGestureRecognizer), null);
		public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create("NumberOfTapsRequired", typeof(int), typeof(TapGestureRecognizer), 1);

		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

		public event EventHandler Tapped;

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void SendTapped(View sender)
		{
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
			Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
		}
	}

	public class TappedEventArgs : EventArgs
	{
		public TappedEventArgs(object parameter) { Parameter = parameter; }
		public object Parameter { get; }
	}

	public abstract class Behavior : BindableObject
	{
		internal void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
		internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
		protected virtual void OnAttachedTo(BindableObject bindable) { }
		protected virtual void OnDetachingFrom(BindableObject bindable) { }
	}

	public abstract class Behavior<T> : Behavior where T : BindableObject
	{
		protected override void OnAttachedTo(BindableObject bindable)
		{
			base.OnAttachedTo(bindable);
			OnAttachedTo((T)bindable);
		}

		protected override void OnDetachingFrom(BindableObject bindable)
		{
			OnDetachingFrom((T)bindable);
			base.OnDetachingFrom(bindable);
		}

		protected virtual void OnAttachedTo(T bindable) { }
		protected virtual void OnDetachingFrom(T bindable) { }
	}

	public abstract class Layout : View
	{
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Layout), default(Thickness));
		public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create("IsClippedToBounds", typeof(bool), typeof(Layout), false);

		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
		public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }

		public void ForceLayout() => LayoutChildren(X, Y, Width, Height);

		protected virtual void LayoutChildren(double x, double y, double width, double height) { }

		/// <summary>
		/// Passes the whole size from the origin with Padding left in, whereas Forms hands
		/// LayoutChildren the area inside Padding. That is why ContentView subtracts the padding
		/// itself, while AbsoluteLayout here ignores it.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			LayoutChildren(0, 0, width, height);
		}

		protected void UpdateChildrenLayout() => ForceLayout();

		protected virtual void InvalidateLayout() => ForceLayout();
	}

	[ContentProperty("Children")]
	public abstract class Layout<T> : Layout where T : View
	{
		readonly ElementCollection<T> children;

		protected Layout()
		{
			children = new ElementCollection<T>(this);
		}

		public IList<T> Children => children;
	}

	class ElementCollection<T> : ObservableCollection<T> where T : View
	{
		readonly Layout<T> owner;

		public ElementCollection(Layout<T> owner) { this.owner = owner; }

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			owner.AddOwned(item);
		}

		protected override void SetItem(int index, T item)
		{
			RemoveItem(index);
			InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			owner.RemoveOwned(item);
		}

		protected override void ClearItems()
		{
			foreach (var item in this.ToList())
				Remove(item);
		}
	}

	/// <summary>
	/// Places none of its children, since it does not override LayoutChildren, whereas Forms stacks
	/// them by Orientation and Spacing.
	/// </summary>
	public class StackLayout : Layout<View>
	{
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation", typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
		public static readonly BindableProperty SpacingProperty = BindableProperty.Create("Spacing", typeof(double), typeof(StackLayout), 6d);

		public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
		public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
	}

	public abstract class DefinitionBase : BindableObject { }

	public sealed class RowDefinition : DefinitionBase
	{
		public static readonly BindableProperty HeightProperty = BindableProperty.Create("Height", typeof(GridLength), typeof(RowDefinition), GridLength.Star);
		public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
	}

	public sealed class ColumnDefinition : DefinitionBase
	{
		public static readonly BindableProperty WidthProperty = BindableProperty.Create("Width", typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
		public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
	}

	public sealed class RowDefinitionCollection : ObservableCollection<RowDefinition> { }
	public sealed class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition> { }

	/// <summary>
	/// Keeps rows, columns and the cell properties but lays out no children, whereas Forms sizes
	/// the tracks and places each child in its cell.
	/// </summary>
	public class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create("RowSpacing", typeof(double), typeof(Grid), 6d);
		public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create("ColumnSpacing", typeof(double), typeof(Grid), 6d);
		public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create("RowDefinitions", typeof(RowDefinitionCollection), typeof(Grid), null,
			defaultValueCreator: b => new RowDefinitionCollection());
		public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create("ColumnDefinitions", typeof(ColumnDefinitionCollection), typeof(Grid), null,
			defaultValueCreator: b => new ColumnDefinitionCollection());

		public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
		public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
		public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
		public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }

		public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
		public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
		public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
		public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
		public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
		public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
		public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
		public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
	}

	[Flags]
	public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = -1 }

	public class AbsoluteLayout : Layout<View>
	{
		public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None, propertyChanged: Relayout);
		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize), propertyChanged: Relayout);

		public static double AutoSize => -1;

		public new IAbsoluteList<View> Children { get; }

		public AbsoluteLayout()
		{
			Children = new AbsoluteList(base.Children);
		}

		public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
		public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
		public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
		public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);

		// Each child where its bounds put it: proportional parts of this layout's size, absolute values, or its own size (AutoSize).
		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			foreach (var child in base.Children)
			{
				var bounds = GetLayoutBounds(child);
				var flags = GetLayoutFlags(child);
				var request = child.Measure(width, height).Request;
				double w = flags.HasFlag(AbsoluteLayoutFlags.WidthProportional) ? Math.Round(width * bounds.Width) : bounds.Width == AutoSize ? request.Width : bounds.Width;
				double h = flags.HasFlag(AbsoluteLayoutFlags.HeightProportional) ? Math.Round(height * bounds.Height) : bounds.Height == AutoSize ? request.Height : bounds.Height;
				double left = flags.HasFlag(AbsoluteLayoutFlags.XProportional) ? Math.Round((width - w) * bounds.X) : bounds.X;
				double top = flags.HasFlag(AbsoluteLayoutFlags.YProportional) ? Math.Round((height - h) * bounds.Y) : bounds.Y;
				child.Layout(new Rectangle(x + left, y + top, w, h));
			}
		}

		// As in Forms, a child's new bounds or flags lay the layout out again, once it has its size.
		static void Relayout(BindableObject child, object oldValue, object newValue)
		{
			if ((child as Element)?.Parent is AbsoluteLayout layout && layout.IsSet(WidthProperty))
				layout.LayoutChildren(0, 0, layout.Width, layout.Height);
		}

		public interface IAbsoluteList<T> : IList<T> where T : View
		{
			void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
			void Add(View view, Point position);
		}

		class AbsoluteList : Collection<View>, IAbsoluteList<View>
		{
			public AbsoluteList(IList<View> inner) : base(inner) { }

			public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
			{
				SetLayoutBounds(view, bounds);
				SetLayoutFlags(view, flags);
				Add(view);
			}

			public void Add(View view, Point position)
			{
				SetLayoutBounds(view, new Rectangle(position.X, position.Y, AutoSize, AutoSize));
				Add(view);
			}
		}
	}

	public sealed class Constraint
	{
		readonly Func<RelativeLayout, double> measure;
		Constraint(Func<RelativeLayout, double> measure) { this.measure = measure; }

		public static Constraint Constant(double size) => new Constraint(p => size);
		public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Constraint(measure);

		internal double Compute(RelativeLayout parent) => measure(parent);
	}

	/// <summary>
	/// Stores the constraints but never evaluates them, so children get no bounds from this layout,
	/// whereas Forms computes each child's position and size from its constraints.
	/// </summary>
	public class RelativeLayout : Layout<View>
	{
		public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
		public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);

		public new IRelativeList<View> Children { get; }

		public RelativeLayout()
		{
			Children = new RelativeList(base.Children);
		}

		public interface IRelativeList<T> : IList<T> where T : View
		{
			void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null);
		}

		class RelativeList : Collection<View>, IRelativeList<View>
		{
			public RelativeList(IList<View> inner) : base(inner) { }

			public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
			{
				view.SetValue(XConstraintProperty, xConstraint);
				view.SetValue(YConstraintProperty, yConstraint);
				view.SetValue(WidthConstraintProperty, widthConstraint);
				view.SetValue(HeightConstraintProperty, heightConstraint);
				base.Add(view);
			}
		}
	}

	[ContentProperty("Content")]
	public class ContentView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ContentView), null,
			propertyChanged: (b, o, n) => ((ContentView)b).SwapOwned(o, n));

		public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

		// As in Forms, the content fills the view inside its padding.
		protected override void LayoutChildren(double x, double y, double width, double height) =>
			Content?.Layout(new Rectangle(x + Padding.Left, y + Padding.Top, Math.Max(0, width - Padding.HorizontalThickness), Math.Max(0, height - Padding.VerticalThickness)));
	}

	public class Frame : ContentView
	{
		public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create("OutlineColor", typeof(Color), typeof(Frame), Color.Default);
		public static readonly BindableProperty HasShadowProperty = BindableProperty.Create("HasShadow", typeof(bool), typeof(Frame), true);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(float), typeof(Frame), -1f);

		public Frame()
		{
			Padding = new Thickness(20);
		}

		public Color OutlineColor { get => (Color)GetValue(OutlineColorProperty); set => SetValue(OutlineColorProperty, value); }
		public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
		public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
	}

	/// <summary>
	/// Neither lays out its content nor scrolls, whereas Forms sizes the content along Orientation
	/// and scrolls it.
	/// </summary>
	[ContentProperty("Content")]
	public class ScrollView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ScrollView), null,
			propertyChanged: (b, o, n) => ((ScrollView)b).SwapOwned(o, n));
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation", typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);

		public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
		public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
	}

	public static class ViewExtensions
	{
		/// <summary>
		/// Jumps straight to the bounds and returns a task that has already completed, ignoring
		/// length and easing, whereas Forms animates the change over length milliseconds.
		/// </summary>
		public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null)
		{
			view.Layout(bounds);
			return Task.FromResult(true);
		}
	}
}
