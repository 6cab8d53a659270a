// Stands in for Xamarin.Forms (the XAML loader: LoadFromXaml builds the element tree from the XAML text at run time).
// A small working replacement; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
	/// <summary>
	/// Parses XAML text and walks the element tree, creating objects by reflection and setting
	/// their properties, attached properties, events, resources and content. LoadFromXaml picks the
	/// assembly of the type whose full name matches x:Class, for resolving local clr-namespaces,
	/// then LoadRoot fills the given object. CreateObject and Fill recurse through child elements,
	/// passing a Context that shares one name scope and carries the ancestor chain used for
	/// resource lookup. TypeConversion turns attribute text into typed values.
	/// </summary>
	public class XamlParseException : Exception
	{
		public XamlParseException(string message, IXmlLineInfo info = null, Exception inner = null)
			: base(info != null && info.HasLineInfo() ? $"Position {info.LineNumber}:{info.LinePosition}. {message}" : message, inner) { }
	}

	public static class Extensions
	{
		public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
		{
			var root = XDocument.Parse(xaml, LoadOptions.SetLineInfo).Root;
			var className = (string)root.Attribute(XamlLoader.X + "Class");
			var type = view.GetType();
			while (className != null && type.BaseType != null && type.FullName != className)
				type = type.BaseType;
			new XamlLoader(view, (type.FullName == className ? type : view.GetType()).Assembly).LoadRoot(root);
			return view;
		}
	}

	sealed class XamlLoader
	{
		internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
		static readonly XNamespace X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
		const string FormsNs = "http://xamarin.com/schemas/2014/forms";
		const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		readonly object root;
		readonly Assembly localAssembly;

		public XamlLoader(object root, Assembly localAssembly)
		{
			this.root = root;
			this.localAssembly = localAssembly;
		}

		sealed class Context
		{
			public INameScope Scope;
			public List<object> Ancestors = new List<object>();
			public Context With(object o) => new Context { Scope = Scope, Ancestors = new List<object>(Ancestors) { o } };
		}

		public void LoadRoot(XElement el)
		{
			var scope = new NameScope();
			if (root is BindableObject b)
				NameScope.SetNameScope(b, scope);
			Fill(root, el, new Context { Scope = scope });
		}

		static bool IsX(XNamespace ns) => ns == X || ns == X2006;

		Type ResolveType(XNamespace ns, string name, IXmlLineInfo info)
		{
			var uri = ns.NamespaceName;
			if (uri == FormsNs)
			{
				var t = typeof(Element).Assembly.GetType("Xamarin.Forms." + name) ?? typeof(Element).Assembly.GetType("Xamarin.Forms.Xaml." + name);
				if (t != null)
					return t;
			}
			else if (IsX(ns))
			{
				switch (name)
				{
					case "String": return typeof(string);
					case "Object": return typeof(object);
					case "Boolean": return typeof(bool);
					case "Int32": return typeof(int);
					case "Int64": return typeof(long);
					case "Single": return typeof(float);
					case "Double": return typeof(double);
					case "Decimal": return typeof(decimal);
					case "Char": return typeof(char);
					case "TimeSpan": return typeof(TimeSpan);
					case "DateTime": return typeof(DateTime);
					case "Uri": return typeof(Uri);
				}
			}
			else if (uri.StartsWith("clr-namespace:", StringComparison.Ordinal) || uri.StartsWith("using:", StringComparison.Ordinal))
			{
				var parts = uri.Substring(uri.IndexOf(':') + 1).Split(';');
				var clrNs = parts[0].Trim();
				var asmName = parts.Skip(1).Select(p => p.Trim()).Where(p => p.StartsWith("assembly=")).Select(p => p.Substring(9)).FirstOrDefault();
				var full = clrNs + "." + name;
				var asm = asmName == null ? localAssembly : FindAssembly(asmName);
				var t = asm?.GetType(full) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full)).FirstOrDefault(x => x != null);
				if (t != null)
					return t;
			}
			throw new XamlParseException($"Type {name} not found in xmlns {uri}", info);
		}

		static Assembly FindAssembly(string name)
		{
			var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
			if (asm != null)
				return asm;
			try { return Assembly.Load(new AssemblyName(name)); }
			catch (Exception) { return null; }
		}

		Type ResolveTypeName(string qualified, XElement scope)
		{
			var i = qualified.IndexOf(':');
			var ns = i < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qualified.Substring(0, i));
			return ResolveType(ns, qualified.Substring(i + 1), scope);
		}

		object CreateObject(XElement el, Context ctx)
		{
			var name = el.Name.LocalName;
			if (name == "DataTemplate" && el.Name.NamespaceName == FormsNs)
			{
				var content = el.Elements().FirstOrDefault();
				var snapshot = ctx.Ancestors.ToList();
				return new DataTemplate(() => content == null ? null : CreateTemplateContent(content, snapshot));
			}
			if (name == "OnPlatform" && el.Name.NamespaceName == FormsNs)
				return OnPlatform(el, ctx);
			var type = ResolveType(el.Name.Namespace, name, el);
			if (!el.HasElements && !string.IsNullOrWhiteSpace(el.Value) && ContentPropertyName(type) == null || type == typeof(string))
				return TypeConversion.FromString(el.Value.Trim(), type);
			object obj;
			var args = el.Elements(X + "Arguments").FirstOrDefault();
			try
			{
				if (args != null)
				{
					var values = args.Elements().Select(a => CreateObject(a, ctx)).ToArray();
					var ctor = type.GetConstructors().First(c => c.GetParameters().Length == values.Length);
					obj = ctor.Invoke(ctor.GetParameters().Select((p, i) => Converters.ConvertTo(values[i], p.ParameterType)).ToArray());
				}
				else
					obj = Activator.CreateInstance(type);
			}
			catch (TargetInvocationException ex)
			{
				throw new XamlParseException($"Cannot create {type.FullName}: {ex.InnerException.Message}", el, ex.InnerException);
			}
			Fill(obj, el, ctx);
			return obj;
		}

		object CreateTemplateContent(XElement el, List<object> ancestors)
		{
			var ctx = new Context { Scope = new NameScope(), Ancestors = ancestors };
			var obj = CreateObject(el, ctx);
			if (obj is BindableObject b && NameScope.GetNameScope(b) == null)
				NameScope.SetNameScope(b, ctx.Scope);
			return obj;
		}

		/// <summary>
		/// OnPlatform always resolves for Android in this stub: it uses the Android or Default
		/// attribute, otherwise the first On whose Platform lists Android. Xamarin.Forms instead
		/// picks the value for the platform it is running on.
		/// </summary>
		object OnPlatform(XElement el, Context ctx)
		{
			var typeArg = (string)el.Attribute(X + "TypeArguments");
			var type = typeArg != null ? ResolveTypeName(typeArg, el) : typeof(object);
			var attr = el.Attribute("Android") ?? el.Attribute("Default");
			if (attr != null)
				return Value(attr.Value, type, el, ctx);
			var on = el.Elements().FirstOrDefault(e => e.Name.LocalName == "On" && ((string)e.Attribute("Platform") ?? "").Split(',').Any(p => p.Trim() == Device.Android));
			var v = on?.Attribute("Value");
			if (v != null)
				return Value(v.Value, type, el, ctx);
			var child = on?.Elements().FirstOrDefault();
			return child != null ? CreateObject(child, ctx) : (type.IsValueType ? Activator.CreateInstance(type) : null);
		}

		void Fill(object obj, XElement el, Context ctx)
		{
			var name = (string)el.Attribute(X + "Name") ?? (string)el.Attribute(X2006 + "Name");
			if (name != null)
			{
				ctx.Scope.RegisterName(name, obj);
				if (obj is Element element && element.StyleId == null)
					element.StyleId = name; // as Forms' XAML loader does
			}
			var inner = ctx.With(obj);
			var children = el.Elements().Where(c => !IsX(c.Name.Namespace) || c.Name.LocalName != "Arguments").ToList();
			foreach (var pe in children.Where(c => c.Name.LocalName.EndsWith(".Resources")))
				SetPropertyElement(obj, pe, inner);
			foreach (var a in el.Attributes())
			{
				// Every attribute in the x namespaces is skipped here, so x:FactoryMethod has no
				// effect, unlike Xamarin.Forms, which builds the object by calling that static
				// method.
				if (a.IsNamespaceDeclaration || IsX(a.Name.Namespace))
					continue;
				SetAttribute(obj, a, el, inner);
			}
			var contentNodes = new List<XElement>();
			foreach (var c in children)
			{
				if (c.Name.LocalName.EndsWith(".Resources"))
					continue;
				if (c.Name.LocalName.Contains("."))
					SetPropertyElement(obj, c, inner);
				else
					contentNodes.Add(c);
			}
			if (contentNodes.Count > 0)
			{
				foreach (var c in contentNodes)
					AddContent(obj, CreateObject(c, inner), c);
			}
			else if (!el.HasElements && !string.IsNullOrWhiteSpace(el.Value))
			{
				var cp = ContentPropertyName(obj.GetType());
				if (cp != null)
					SetMember(obj, cp, el.Value.Trim(), el, inner);
			}
		}

		static string ContentPropertyName(Type type) => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

		void AddContent(object obj, object value, XElement node)
		{
			if (obj is ResourceDictionary rd)
			{
				var key = (string)node.Attribute(X + "Key");
				// An entry without x:Key throws here, unlike Xamarin.Forms, where a Style without
				// a key becomes an implicit style for its TargetType.
				if (key == null)
					throw new XamlParseException("Resources in a ResourceDictionary need an x:Key", node);
				rd[key] = value;
				return;
			}
			var cp = ContentPropertyName(obj.GetType());
			if (cp != null)
			{
				var prop = FindProperty(obj.GetType(), cp);
				if (prop != null && !IsCollectionTarget(prop.PropertyType, value))
				{
					SetValue(obj, cp, value, node);
					return;
				}
				AddTo(prop?.GetValue(obj), value, node);
				return;
			}
			AddTo(obj, value, node);
		}

		static bool IsCollectionTarget(Type propType, object value) =>
			!(value != null && propType.IsInstanceOfType(value)) && typeof(IEnumerable).IsAssignableFrom(propType) && propType != typeof(string);

		static void AddTo(object collection, object value, IXmlLineInfo info)
		{
			if (collection is IList list)
			{
				list.Add(value);
				return;
			}
			var add = collection?.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
			if (add == null)
				throw new XamlParseException($"Cannot add content to {collection?.GetType().Name ?? "null"}", info);
			add.Invoke(collection, new[] { Converters.ConvertTo(value, add.GetParameters()[0].ParameterType) });
		}

		void SetPropertyElement(object obj, XElement pe, Context ctx)
		{
			var local = pe.Name.LocalName;
			var dot = local.LastIndexOf('.');
			var ownerType = ResolveType(pe.Name.Namespace, local.Substring(0, dot), pe);
			var propName = local.Substring(dot + 1);
			var values = pe.Elements().Select(c => (node: c, value: CreateObject(c, ctx))).ToList();
			if (!ownerType.IsInstanceOfType(obj))
			{
				var bp = FindBindableProperty(ownerType, propName) ?? throw new XamlParseException($"No property {propName} on {ownerType.Name}", pe);
				((BindableObject)obj).SetValue(bp, values.Count == 1 ? values[0].value : pe.Value.Trim());
				return;
			}
			var prop = FindProperty(obj.GetType(), propName);
			if (values.Count == 0)
			{
				SetMember(obj, propName, pe.Value.Trim(), pe, ctx);
				return;
			}
			if (prop != null && values.Count == 1 && !IsCollectionTarget(prop.PropertyType, values[0].value))
			{
				SetValue(obj, propName, values[0].value, pe);
				return;
			}
			var target = prop?.GetValue(obj);
			if (target == null && prop != null && prop.CanWrite)
			{
				target = Activator.CreateInstance(prop.PropertyType);
				SetValue(obj, propName, target, pe);
			}
			foreach (var (node, value) in values)
				AddContent(target, value, node);
		}

		void SetAttribute(object obj, XAttribute a, XElement el, Context ctx)
		{
			var local = a.Name.LocalName;
			var dot = local.LastIndexOf('.');
			if (dot > 0)
			{
				var ns = a.Name.Namespace == XNamespace.None ? el.GetDefaultNamespace() : a.Name.Namespace;
				var ownerType = ResolveType(ns, local.Substring(0, dot), el);
				var propName = local.Substring(dot + 1);
				if (!ownerType.IsInstanceOfType(obj) || FindProperty(obj.GetType(), propName) == null)
				{
					var bp = FindBindableProperty(ownerType, propName) ?? throw new XamlParseException($"No attached property {local}", el);
					var v = Value(a.Value, bp.ReturnType, el, ctx);
					if (v is BindingBase binding)
						((BindableObject)obj).SetBinding(bp, binding);
					else
						((BindableObject)obj).SetValue(bp, v);
					return;
				}
				local = propName;
			}
			SetMember(obj, local, a.Value, el, ctx);
		}

		void SetMember(object obj, string name, string text, XElement el, Context ctx)
		{
			var type = obj.GetType();
			var ev = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
			if (ev != null && FindBindableProperty(type, name) == null && FindProperty(type, name) == null)
			{
				var method = FindMethod(root.GetType(), text) ?? throw new XamlParseException($"No method {text} on {root.GetType().Name} for event {name}", el);
				ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, method.IsStatic ? null : root, method));
				return;
			}
			var bp2 = FindBindableProperty(type, name);
			var targetType = bp2?.ReturnType ?? FindProperty(type, name)?.PropertyType ?? typeof(object);
			SetValue(obj, name, Value(text, targetType, el, ctx), el);
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length == 2 ? 0 : 1).FirstOrDefault();
				if (m != null)
					return m;
			}
			return null;
		}

		void SetValue(object obj, string name, object value, IXmlLineInfo info)
		{
			var type = obj.GetType();
			var bp = FindBindableProperty(type, name);
			var prop = FindProperty(type, name);
			try
			{
				if (obj is BindableObject b && bp != null)
				{
					if (value is BindingBase binding)
						b.SetBinding(bp, binding);
					else if (prop != null && prop.CanWrite && prop.PropertyType != bp.ReturnType)
						prop.SetValue(obj, Converters.ConvertTo(value, prop.PropertyType));
					else
						b.SetValue(bp, value);
				}
				else if (prop != null && prop.CanWrite)
					prop.SetValue(obj, Converters.ConvertTo(value, prop.PropertyType));
				else if (prop != null && value is IEnumerable items && prop.GetValue(obj) is IList list)
					foreach (var item in items)
						list.Add(item);
				else
					throw new XamlParseException($"No property, bindable property, or event found for '{name}' on {type.Name}", info);
			}
			catch (TargetInvocationException ex)
			{
				throw new XamlParseException($"Setting {name} on {type.Name}: {ex.InnerException.Message}", info, ex.InnerException);
			}
		}

		static BindableProperty FindBindableProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
				if (f != null && f.FieldType == typeof(BindableProperty))
					return (BindableProperty)f.GetValue(null);
			}
			return null;
		}

		static PropertyInfo FindProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null)
					return p;
			}
			return null;
		}

		object Value(string text, Type targetType, XElement el, Context ctx)
		{
			if (text.StartsWith("{}", StringComparison.Ordinal))
				return TypeConversion.FromString(text.Substring(2), targetType);
			if (text.StartsWith("{", StringComparison.Ordinal))
				return MarkupExtension(text.Trim(), targetType, el, ctx);
			return TypeConversion.FromString(text, targetType);
		}

		object MarkupExtension(string text, Type targetType, XElement el, Context ctx)
		{
			var body = text.Substring(1, text.Length - 2).Trim();
			var sp = body.IndexOfAny(new[] { ' ', ',' });
			var ext = sp < 0 ? body : body.Substring(0, sp);
			var args = SplitArgs(sp < 0 ? "" : body.Substring(sp + 1));
			string positional = args.FirstOrDefault(a => a.Key == null).Value;
			var named = args.Where(a => a.Key != null).ToDictionary(a => a.Key, a => a.Value);
			switch (ext)
			{
				case "Binding":
				{
					var binding = new Binding(positional ?? (named.TryGetValue("Path", out var p) ? p : "."));
					foreach (var kv in named)
					{
						var v = kv.Value.StartsWith("{") ? MarkupExtension(kv.Value, typeof(object), el, ctx) : kv.Value;
						switch (kv.Key)
						{
							case "Path": break;
							case "Mode": binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), (string)v); break;
							case "Converter": binding.Converter = (IValueConverter)v; break;
							case "ConverterParameter": binding.ConverterParameter = v; break;
							case "StringFormat": binding.StringFormat = (string)v; break;
							case "Source": binding.Source = v; break;
							case "FallbackValue": binding.FallbackValue = v; break;
							case "TargetNullValue": binding.TargetNullValue = v; break;
							default: throw new XamlParseException("Unknown Binding property " + kv.Key, el);
						}
					}
					return binding;
				}
				// DynamicResource is looked up once, just like StaticResource, so the value does
				// not follow later changes to the dictionary, unlike Xamarin.Forms.
				case "StaticResource":
				case "DynamicResource":
				{
					var key = positional ?? named["Key"];
					foreach (var a in Enumerable.Reverse(ctx.Ancestors))
					{
						var res = (a as VisualElement)?.ResourcesIfAny ?? (a as Application)?.ResourcesIfAny ?? a as ResourceDictionary;
						if (res != null && res.TryGetValue(key, out var found))
							return found;
					}
					if (Application.Current?.ResourcesIfAny != null && Application.Current.ResourcesIfAny.TryGetValue(key, out var appFound))
						return appFound;
					throw new XamlParseException($"StaticResource not found for key {key}", el);
				}
				case "x:Static":
				{
					var member = positional ?? named["Member"];
					var dot = member.LastIndexOf('.');
					var type = ResolveTypeName(member.Substring(0, dot), el);
					var name = member.Substring(dot + 1);
					var f = type.GetField(name, Statics);
					if (f != null)
						return f.GetValue(null);
					var prop = type.GetProperty(name, Statics);
					if (prop != null)
						return prop.GetValue(null);
					throw new XamlParseException($"No static member {name} on {type.FullName}", el);
				}
				case "x:Type":
					return ResolveTypeName(positional ?? named["TypeName"], el);
				case "x:Null":
					return null;
				case "x:Reference":
					return ctx.Scope.FindByName(positional ?? named["Name"]) ?? throw new XamlParseException("x:Reference not found: " + (positional ?? named["Name"]), el);
			}
			// Only the extensions in the switch above are known here. A custom IMarkupExtension
			// class, or OnPlatform or OnIdiom written as a markup extension, throws, unlike
			// Xamarin.Forms, which creates and calls them.
			throw new XamlParseException("Unknown markup extension " + ext, el);
		}

		static List<KeyValuePair<string, string>> SplitArgs(string s)
		{
			var result = new List<KeyValuePair<string, string>>();
			int depth = 0;
			bool quoted = false;
			var cur = new System.Text.StringBuilder();
			void Flush()
			{
				var part = cur.ToString().Trim();
				cur.Clear();
				if (part.Length == 0)
					return;
				var eq = IndexOfTopLevel(part, '=');
				if (eq > 0)
					result.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), Unquote(part.Substring(eq + 1).Trim())));
				else
					result.Add(new KeyValuePair<string, string>(null, Unquote(part)));
			}
			foreach (var ch in s)
			{
				if (ch == '\'' && depth == 0)
					quoted = !quoted;
				if (!quoted && ch == '{')
					depth++;
				if (!quoted && ch == '}')
					depth--;
				if (ch == ',' && depth == 0 && !quoted)
					Flush();
				else
					cur.Append(ch);
			}
			Flush();
			return result;
		}

		static int IndexOfTopLevel(string s, char c)
		{
			int depth = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '{') depth++;
				else if (s[i] == '}') depth--;
				else if (s[i] == '\'') return -1;
				else if (s[i] == c && depth == 0) return i;
			}
			return -1;
		}

		static string Unquote(string s) => s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'' ? s.Substring(1, s.Length - 2) : s;
	}

	static class TypeConversion
	{
		static double[] Numbers(string value) => value.Split(',').Select(v => v.Trim() == "AutoSize" ? -1 : double.Parse(v, CultureInfo.InvariantCulture)).ToArray();

		static GridLength Length(string v)
		{
			v = v.Trim();
			if (v.Equals("Auto", StringComparison.OrdinalIgnoreCase))
				return GridLength.Auto;
			if (v.EndsWith("*"))
				return new GridLength(v.Length == 1 ? 1 : double.Parse(v.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
			return new GridLength(double.Parse(v, CultureInfo.InvariantCulture));
		}

		internal static object FromString(string value, Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string) || type == typeof(object))
				return value;
			if (type.IsEnum)
				return Enum.Parse(type, value.Replace("|", ","), true);
			if (type == typeof(double) && Enum.TryParse<NamedSize>(value, out var named) && !char.IsDigit(value[0]))
				return NamedSizes.Get(named);
			if (type == typeof(bool))
				return bool.Parse(value);
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type == typeof(TimeSpan))
				return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
			if (type == typeof(DateTime))
				return DateTime.Parse(value, CultureInfo.InvariantCulture);
			if (type == typeof(Uri))
				return new Uri(value, UriKind.RelativeOrAbsolute);
			if (type == typeof(Color))
				return value.TrimStart().StartsWith("#") ? Color.FromHex(value) : StaticMember(type, value) ?? throw new FormatException("Cannot convert \"" + value + "\" into Color");
			if (type == typeof(Thickness))
			{
				var n = Numbers(value);
				return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
			}
			if (type == typeof(GridLength))
				return Length(value);
			if (type == typeof(RowDefinitionCollection))
			{
				var rows = new RowDefinitionCollection();
				foreach (var v in value.Split(','))
					rows.Add(new RowDefinition { Height = Length(v) });
				return rows;
			}
			if (type == typeof(ColumnDefinitionCollection))
			{
				var cols = new ColumnDefinitionCollection();
				foreach (var v in value.Split(','))
					cols.Add(new ColumnDefinition { Width = Length(v) });
				return cols;
			}
			if (type == typeof(Rectangle))
			{
				var n = Numbers(value);
				return new Rectangle(n[0], n[1], n[2], n[3]);
			}
			if (type == typeof(Point))
			{
				var n = Numbers(value);
				return new Point(n[0], n[1]);
			}
			if (type == typeof(Size))
			{
				var n = Numbers(value);
				return new Size(n[0], n[1]);
			}
			if (type == typeof(Font))
				return ParseFont(value);
			var member = StaticMember(type, value);
			if (member != null)
				return member;
			var op = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType == typeof(string));
			if (op != null)
				return op.Invoke(null, new object[] { value });
			throw new FormatException($"Cannot convert \"{value}\" into {type.FullName}");
		}

		static object StaticMember(Type type, string name)
		{
			var f = type.GetField(name.Trim(), BindingFlags.Public | BindingFlags.Static);
			if (f != null && type.IsAssignableFrom(f.FieldType))
				return f.GetValue(null);
			var p = type.GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Static);
			return p != null && type.IsAssignableFrom(p.PropertyType) ? p.GetValue(null) : null;
		}

		static Font ParseFont(string value)
		{
			var attrs = FontAttributes.None;
			string family = null;
			double size = -1;
			var named = NamedSize.Default;
			foreach (var raw in value.Split(','))
			{
				var part = raw.Trim();
				if (double.TryParse(part, NumberStyles.Number, CultureInfo.InvariantCulture, out var d))
					size = d;
				else if (Enum.TryParse<NamedSize>(part, out var ns))
					named = ns;
				else if (Enum.TryParse<FontAttributes>(part, out var fa))
					attrs |= fa;
				else
					family = part;
			}
			var font = size > 0 ? Font.OfSize(family, size) : Font.OfSize(family, named);
			return font.WithAttributes(attrs);
		}
	}
}
