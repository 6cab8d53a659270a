// Stands in for Xamarin.Forms (core: bindable objects, properties, elements, name scopes, resources).
// A small working replacement that really holds the element tree and values; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	/// <summary>
	/// Each object keeps its property values in slots keyed by BindableProperty. SetValue converts
	/// a value to the property's return type, validates and coerces it, and raises the changing and
	/// changed notifications only when the value differs. GetValue falls back to a created default
	/// or the declared default. A binding sits in the same slot, and one without its own source is
	/// applied again whenever the binding context is set or inherited. Elements own their children
	/// and pass their context down to them, and they find names by walking up to the nearest parent
	/// that has a name scope.
	/// </summary>
	public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

	public interface IValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public sealed class BindableProperty
	{
		public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
		public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
		public delegate object CoerceValueDelegate(BindableObject bindable, object value);
		public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
		public delegate object CreateDefaultValueDelegate(BindableObject bindable);

		public static readonly object UnsetValue = new object();

		public string PropertyName { get; private set; }
		public Type ReturnType { get; private set; }
		public Type DeclaringType { get; private set; }
		public object DefaultValue { get; private set; }
		public BindingMode DefaultBindingMode { get; private set; }
		public bool IsAttached { get; private set; }
		internal BindingPropertyChangedDelegate Changed;
		internal BindingPropertyChangingDelegate Changing;
		internal CoerceValueDelegate Coerce;
		internal ValidateValueDelegate Validate;
		internal CreateDefaultValueDelegate DefaultCreator;

		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
			ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			defaultValue = Converters.ConvertTo(defaultValue, returnType);
			return new BindableProperty {
				PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
				DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
				Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, DefaultCreator = defaultValueCreator
			};
		}

		public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay,
			ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
			p.IsAttached = true;
			return p;
		}

		public override string ToString() => DeclaringType?.Name + "." + PropertyName;
	}

	public abstract class BindableObject : INotifyPropertyChanged
	{
		public static readonly BindableProperty BindingContextProperty =
			BindableProperty.Create("BindingContext", typeof(object), typeof(BindableObject), null, propertyChanged: (b, o, n) => b.BindingContextWasSet());

		class Slot { public object Value; public bool IsSet; public BindingExpression Expression; }

		readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
		object inheritedContext;
		bool bindingContextSet;

		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;
		public event EventHandler BindingContextChanged;

		public object BindingContext
		{
			get => bindingContextSet ? GetValue(BindingContextProperty) : inheritedContext;
			set => SetValue(BindingContextProperty, value);
		}

		Slot GetSlot(BindableProperty p, bool create)
		{
			if (!slots.TryGetValue(p, out var s) && create)
				slots[p] = s = new Slot();
			return s;
		}

		public object GetValue(BindableProperty property)
		{
			var s = GetSlot(property, false);
			if (s != null && s.IsSet)
				return s.Value;
			if (property.DefaultCreator != null)
			{
				s = GetSlot(property, true);
				s.Value = property.DefaultCreator(this);
				s.IsSet = true;
				return s.Value;
			}
			return property.DefaultValue;
		}

		public bool IsSet(BindableProperty property) => GetSlot(property, false)?.IsSet == true;

		public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false);

		internal void SetValueCore(BindableProperty property, object value, bool fromBinding)
		{
			value = Converters.ConvertTo(value, property.ReturnType);
			if (property.Validate != null && !property.Validate(this, value))
				throw new ArgumentException("Value was an invalid value for " + property.PropertyName, nameof(value));
			if (property.Coerce != null)
				value = property.Coerce(this, value);
			var s = GetSlot(property, true);
			if (!fromBinding && s.Expression != null)
			{
				var mode = s.Expression.Mode;
				if (mode == BindingMode.OneWay || mode == BindingMode.OneTime)
					RemoveBinding(property);
			}
			var old = GetValue(property);
			bool same = Equals(old, value);
			if (same && s.IsSet)
				return;
			if (!same)
			{
				property.Changing?.Invoke(this, old, value);
				OnPropertyChanging(property.PropertyName);
			}
			s.Value = value;
			s.IsSet = true;
			if (same)
				return;
			if (!fromBinding)
				s.Expression?.TargetChanged();
			OnPropertyChanged(property.PropertyName);
			property.Changed?.Invoke(this, old, value);
		}

		public void ClearValue(BindableProperty property)
		{
			var s = GetSlot(property, false);
			if (s == null || !s.IsSet)
				return;
			var old = s.Value;
			OnPropertyChanging(property.PropertyName);
			s.IsSet = false;
			s.Value = null;
			var now = GetValue(property);
			OnPropertyChanged(property.PropertyName);
			if (!Equals(old, now))
				property.Changed?.Invoke(this, old, now);
		}

		public void SetBinding(BindableProperty targetProperty, BindingBase binding)
		{
			RemoveBinding(targetProperty);
			var s = GetSlot(targetProperty, true);
			s.Expression = new BindingExpression(this, targetProperty, binding);
			s.Expression.Apply(binding.SourceObject ?? BindingContext);
		}

		public void RemoveBinding(BindableProperty property)
		{
			var s = GetSlot(property, false);
			if (s?.Expression == null)
				return;
			s.Expression.Unapply();
			s.Expression = null;
		}

		public static void SetInheritedBindingContext(BindableObject bindable, object value)
		{
			if (bindable.bindingContextSet)
				return;
			if (ReferenceEquals(bindable.inheritedContext, value))
				return;
			bindable.inheritedContext = value;
			bindable.ContextChanged();
		}

		void BindingContextWasSet()
		{
			bindingContextSet = true;
			ContextChanged();
		}

		void ContextChanged()
		{
			var ctx = BindingContext;
			foreach (var s in slots.Values.ToList())
				if (s.Expression != null && s.Expression.Binding.SourceObject == null)
					s.Expression.Apply(ctx);
			OnBindingContextChanged();
		}

		protected virtual void OnBindingContextChanged()
		{
			BindingContextChanged?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}
	}

	public abstract class Element : BindableObject
	{
		Element parent;
		internal readonly List<Element> OwnedChildren = new List<Element>();
		internal INameScope NameScope;

		public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create("AutomationId", typeof(string), typeof(Element), null);

		public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
		public string StyleId { get; set; }
		public Guid Id { get; } = Guid.NewGuid();
		public IList<Effect> Effects { get; }

		public event EventHandler<ElementEventArgs> ChildAdded;
		public event EventHandler<ElementEventArgs> ChildRemoved;

		protected Element()
		{
			var effects = new System.Collections.ObjectModel.ObservableCollection<Effect>();
			effects.CollectionChanged += (s, e) => {
				if (e.NewItems != null)
					foreach (Effect fx in e.NewItems)
						fx.Element = this;
			};
			Effects = effects;
		}

		public Element Parent
		{
			get => parent;
			set
			{
				if (parent == value)
					return;
				OnPropertyChanging();
				parent = value;
				if (value != null)
					SetInheritedBindingContext(this, value.BindingContext);
				OnParentSet();
				OnPropertyChanged();
			}
		}

		public IEnumerable<Element> LogicalChildren => OwnedChildren;

		public VisualElement ParentView
		{
			get
			{
				for (var e = Parent; e != null; e = e.Parent)
					if (e is VisualElement v)
						return v;
				return null;
			}
		}

		protected virtual void OnParentSet() { }

		protected virtual void OnChildAdded(Element child)
		{
			child.Parent = this;
			ChildAdded?.Invoke(this, new ElementEventArgs(child));
		}

		protected virtual void OnChildRemoved(Element child)
		{
			child.Parent = null;
			ChildRemoved?.Invoke(this, new ElementEventArgs(child));
		}

		internal void AddOwned(Element child)
		{
			if (child == null || OwnedChildren.Contains(child))
				return;
			OwnedChildren.Add(child);
			OnChildAdded(child);
		}

		internal void RemoveOwned(Element child)
		{
			if (child == null || !OwnedChildren.Remove(child))
				return;
			OnChildRemoved(child);
		}

		// A property holding an owned element changed from old to now.
		internal void SwapOwned(object old, object now)
		{
			RemoveOwned(old as Element);
			AddOwned(now as Element);
		}

		// A list whose elements this element owns as they are added and removed.
		internal ObservableCollection<T> OwnedCollection<T>()
		{
			var items = new ObservableCollection<T>();
			items.CollectionChanged += (s, e) => {
				if (e.OldItems != null)
					foreach (var child in e.OldItems.OfType<Element>())
						RemoveOwned(child);
				if (e.NewItems != null)
					foreach (var child in e.NewItems.OfType<Element>())
						AddOwned(child);
			};
			return items;
		}

		protected override void OnBindingContextChanged()
		{
			foreach (var child in OwnedChildren.ToList())
				SetInheritedBindingContext(child, BindingContext);
			base.OnBindingContextChanged();
		}

		internal INameScope FindNameScope()
		{
			for (Element e = this; e != null; e = e.Parent)
				if (e.NameScope != null)
					return e.NameScope;
			return null;
		}

		/// <summary>
		/// Gives null when no element up the parent chain has a name scope, whereas Forms throws
		/// InvalidOperationException in that case.
		/// </summary>
		public object FindByName(string name) => FindNameScope()?.FindByName(name);
	}

	public class ElementEventArgs : EventArgs
	{
		public ElementEventArgs(Element element) { Element = element; }
		public Element Element { get; }
	}

	public static class NameScopeExtensions
	{
		public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
	}

	public class Effect
	{
		public Element Element { get; internal set; }
		public string ResolveId { get; protected set; }

		protected Effect() { }

		/// <summary>
		/// Looks up no registered effect type and always returns a bare Effect that carries the
		/// name, whereas Forms creates the effect registered under that name, or a null effect when
		/// none is registered.
		/// </summary>
		public static Effect Resolve(string name) => new Effect { ResolveId = name };
	}

	public class ResourceDictionary : IDictionary<string, object>
	{
		readonly Dictionary<string, object> inner = new Dictionary<string, object>();

		public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

		public object this[string key]
		{
			get
			{
				if (TryGetValue(key, out var v))
					return v;
				throw new KeyNotFoundException("The resource '" + key + "' is not present in the dictionary.");
			}
			set => inner[key] = value;
		}

		public bool TryGetValue(string key, out object value)
		{
			if (inner.TryGetValue(key, out value))
				return true;
			foreach (var m in MergedDictionaries.Reverse())
				if (m.TryGetValue(key, out value))
					return true;
			return false;
		}

		public void Add(string key, object value) => inner.Add(key, value);
		public ICollection<string> Keys => inner.Keys;
		public ICollection<object> Values => inner.Values;
		public int Count => inner.Count;
		public bool IsReadOnly => false;
		public bool ContainsKey(string key) => TryGetValue(key, out _);
		public bool Remove(string key) => inner.Remove(key);
		public void Add(KeyValuePair<string, object> item) => inner.Add(item.Key, item.Value);
		public void Clear() => inner.Clear();
		public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
		public bool Remove(KeyValuePair<string, object> item) => inner.Remove(item.Key);
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => inner.GetEnumerator();
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ContentPropertyAttribute : Attribute
	{
		public ContentPropertyAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	static class Converters
	{
		internal static object ConvertTo(object value, Type type)
		{
			if (value == null)
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			var under = Nullable.GetUnderlyingType(type) ?? type;
			if (value is string str)
				return Xaml.TypeConversion.FromString(str, under);
			if (under == typeof(string))
				return value.ToString();
			if (under.IsEnum)
				return Enum.ToObject(under, value);
			var implicitOp = under.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
				.FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == under
					&& m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (implicitOp != null)
				return implicitOp.Invoke(null, new[] { value });
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(under))
				return System.Convert.ChangeType(value, under, CultureInfo.InvariantCulture);
			return value;
		}
	}
}

namespace Xamarin.Forms.Internals
{
	public interface INameScope
	{
		object FindByName(string name);
		void RegisterName(string name, object scopedElement);
		void UnregisterName(string name);
	}

	public class NameScope : INameScope
	{
		readonly Dictionary<string, object> names = new Dictionary<string, object>();

		public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;

		public void RegisterName(string name, object scopedElement)
		{
			if (names.ContainsKey(name))
				throw new ArgumentException("An element with the name \"" + name + "\" already exists in this NameScope");
			names[name] = scopedElement;
		}

		public void UnregisterName(string name) => names.Remove(name);

		public static INameScope GetNameScope(BindableObject bindable) => (bindable as Element)?.NameScope;

		/// <summary>
		/// Only an Element can hold a scope here: on any other BindableObject the call does nothing
		/// and GetNameScope gives null, whereas Forms stores the scope in an attached property on
		/// any BindableObject.
		/// </summary>
		public static void SetNameScope(BindableObject bindable, INameScope value)
		{
			if (bindable is Element e)
				e.NameScope = value;
		}
	}
}
