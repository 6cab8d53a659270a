// Stands in for Xamarin.Forms (bindings: Binding, paths, converters, modes, SetBinding).
// A small working replacement; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
	public abstract class BindingBase
	{
		public BindingMode Mode { get; set; }
		public string StringFormat { get; set; }
		public object FallbackValue { get; set; }
		public object TargetNullValue { get; set; }
		internal virtual object SourceObject => null;
	}

	public sealed class Binding : BindingBase
	{
		object source;

		public Binding() { }

		/// <summary>
		/// A null or blank path is stored as given, and Split then gives no steps, so the binding
		/// reads the source object itself; Xamarin.Forms throws ArgumentNullException for a null
		/// path and ArgumentException for a whitespace one in this constructor.
		/// </summary>
		public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
		{
			Path = path;
			Mode = mode;
			Converter = converter;
			ConverterParameter = converterParameter;
			StringFormat = stringFormat;
			this.source = source;
		}

		/// <summary>
		/// These setters have no check on whether the binding is applied, and a Path set after the
		/// BindingExpression is built is not seen there, because the path is split once in its
		/// constructor; Xamarin.Forms throws InvalidOperationException on any change to an applied
		/// binding.
		/// </summary>
		public string Path { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public object Source { get => source; set => source = value; }
		internal override object SourceObject => source;
	}

	public static class BindableObjectExtensions
	{
		public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
		{
			self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
		}
	}

	sealed class BindingExpression
	{
		readonly BindableObject target;
		readonly BindableProperty property;
		readonly BindingBase binding;
		readonly string[] parts;
		readonly List<(INotifyPropertyChanged obj, PropertyChangedEventHandler handler)> listeners = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		object root;
		bool updating;

		public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
		{
			this.target = target;
			this.property = property;
			this.binding = binding;
			parts = Split((binding as Binding)?.Path);
		}

		public BindingBase Binding => binding;
		public BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

		// The path's steps: property names and "[index]" parts.
		static string[] Split(string path)
		{
			path = path?.Trim();
			if (string.IsNullOrEmpty(path) || path == ".")
				return new string[0];
			var steps = new List<string>();
			foreach (var dotted in path.Split('.'))
			{
				var p = dotted.Trim();
				int i;
				while ((i = p.IndexOf('[')) >= 0)
				{
					if (i > 0)
						steps.Add(p.Substring(0, i));
					int j = p.IndexOf(']', i);
					steps.Add(p.Substring(i, j - i + 1));
					p = p.Substring(j + 1);
				}
				if (p.Length > 0)
					steps.Add(p);
			}
			return steps.ToArray();
		}

		public void Apply(object source)
		{
			Unsubscribe();
			root = source;
			if (Mode == BindingMode.OneWayToSource)
			{
				TargetChanged();
				return;
			}
			if (Mode != BindingMode.OneTime)
				Subscribe();
			UpdateTarget();
		}

		public void Unapply()
		{
			Unsubscribe();
			root = null;
		}

		void Unsubscribe()
		{
			foreach (var (obj, h) in listeners)
				obj.PropertyChanged -= h;
			listeners.Clear();
		}

		void Subscribe()
		{
			object current = root;
			for (int i = 0; i < parts.Length && current != null; i++)
			{
				if (current is INotifyPropertyChanged npc)
				{
					var name = parts[i].StartsWith("[") ? "Item" : parts[i];
					var index = parts[i];
					PropertyChangedEventHandler h = (s, e) => {
						if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName == "Item" + index)
							Refresh();
					};
					npc.PropertyChanged += h;
					listeners.Add((npc, h));
				}
				if (i == parts.Length - 1 || !TryStep(current, parts[i], out current))
					break;
			}
		}

		void Refresh()
		{
			if (Mode == BindingMode.OneWayToSource)
				return;
			Device.RunOrPost(() => {
				Unsubscribe();
				Subscribe();
				UpdateTarget();
			});
		}

		void UpdateTarget()
		{
			if (updating)
				return;
			object value = root;
			bool ok = root != null;
			for (int i = 0; ok && i < parts.Length; i++)
				ok = value != null && TryStep(value, parts[i], out value);
			if (!ok)
			{
				value = binding.FallbackValue ?? property.DefaultValue;
			}
			else
			{
				var b = binding as Binding;
				if (b?.Converter != null)
					value = b.Converter.Convert(value, property.ReturnType, b.ConverterParameter, CultureInfo.CurrentUICulture);
				if (value == null && binding.TargetNullValue != null)
					value = binding.TargetNullValue;
				if (binding.StringFormat != null && value != null)
					value = string.Format(binding.StringFormat, value);
				if (value == BindableProperty.UnsetValue)
					value = binding.FallbackValue ?? property.DefaultValue;
			}
			try
			{
				updating = true;
				target.SetValueCore(property, value, true);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException)
			{
				Console.WriteLine("Binding: " + ex.Message + " (" + property + ")");
			}
			finally
			{
				updating = false;
			}
		}

		public void TargetChanged()
		{
			if (updating || root == null)
				return;
			var mode = Mode;
			if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
				return;
			if (parts.Length == 0)
				return;
			object owner = root;
			for (int i = 0; i < parts.Length - 1; i++)
				if (owner == null || !TryStep(owner, parts[i], out owner))
					return;
			if (owner == null)
				return;
			var value = target.GetValue(property);
			var last = parts[parts.Length - 1];
			var b = binding as Binding;
			try
			{
				updating = true;
				if (last.StartsWith("["))
				{
					var indexer = FindIndexer(owner.GetType());
					if (indexer == null || !indexer.CanWrite)
						return;
					var type = indexer.PropertyType;
					if (b?.Converter != null)
						value = b.Converter.ConvertBack(value, type, b.ConverterParameter, CultureInfo.CurrentUICulture);
					indexer.SetValue(owner, Converters.ConvertTo(value, type), new[] { IndexArg(indexer, last) });
				}
				else
				{
					var pi = FindProperty(owner.GetType(), last);
					if (pi == null || !pi.CanWrite)
						return;
					if (b?.Converter != null)
						value = b.Converter.ConvertBack(value, pi.PropertyType, b.ConverterParameter, CultureInfo.CurrentUICulture);
					pi.SetValue(owner, Converters.ConvertTo(value, pi.PropertyType));
				}
			}
			finally
			{
				updating = false;
			}
		}

		static PropertyInfo FindProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (pi != null && pi.GetIndexParameters().Length == 0)
					return pi;
			}
			return type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
		}

		static PropertyInfo FindIndexer(Type type)
		{
			var name = type.GetCustomAttribute<DefaultMemberAttribute>()?.MemberName ?? "Item";
			return type.GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 1)
				?? type.GetInterfaces().SelectMany(i => i.GetProperties()).FirstOrDefault(p => p.GetIndexParameters().Length == 1);
		}

		static object IndexArg(PropertyInfo indexer, string part)
		{
			var raw = part.Substring(1, part.Length - 2).Trim();
			return Converters.ConvertTo(raw, indexer.GetIndexParameters()[0].ParameterType);
		}

		static bool TryStep(object obj, string part, out object value)
		{
			value = null;
			if (obj == null)
				return false;
			if (part.StartsWith("["))
			{
				var indexer = FindIndexer(obj.GetType());
				if (indexer != null)
				{
					try
					{
						value = indexer.GetValue(obj, new[] { IndexArg(indexer, part) });
						return true;
					}
					catch (TargetInvocationException) { return false; }
				}
				if (obj is IList list && int.TryParse(part.Trim('[', ']'), out var idx) && idx < list.Count)
				{
					value = list[idx];
					return true;
				}
				return false;
			}
			var pi = FindProperty(obj.GetType(), part);
			if (pi != null)
			{
				value = pi.GetValue(obj);
				return true;
			}
			var fi = obj.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance);
			if (fi != null)
			{
				value = fi.GetValue(obj);
				return true;
			}
			Console.WriteLine("Binding: '" + part + "' property not found on '" + obj + "'");
			return false;
		}
	}
}
