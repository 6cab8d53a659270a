// Stand-in for the Melvidex backend's Web API plumbing: JSON answers written with Newtonsoft.Json the way the app reads them
// (camelCase names, lower-case "type" discriminators, enums by name) and the OData v3 query options the app sends
// ($filter, $orderby, $top, $skip), applied to the data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace MelvidexServer
{
	public static class Json
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new CamelCasePropertyNamesContractResolver(),
			Converters = { new StringEnumConverter() },
			DateTimeZoneHandling = DateTimeZoneHandling.Utc
		};

		static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

		public static string Write(object value) => JsonConvert.SerializeObject(value, Settings);

		public static IResult Ok(object value, int status = 200) => Results.Text(Write(value), "application/json", System.Text.Encoding.UTF8, status);

		public static JToken Token(object value) => value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);

		/// <summary>Answers a list with the request's $filter, $orderby, $skip and $top applied. extra adds fields the filter may name (e.g. Hash).</summary>
		public static IResult List<T>(HttpRequest request, IEnumerable<T> items, Action<T, JObject> extra = null) => List(request, items, i => i, extra);

		/// <summary>The same, answering dto(item) for each item.</summary>
		public static IResult List<T>(HttpRequest request, IEnumerable<T> items, Func<T, object> dto, Action<T, JObject> extra)
		{
			var rows = items.Select(i =>
			{
				var o = (JObject)Token(dto(i));
				extra?.Invoke(i, o);
				return o;
			}).ToList();
			return Ok(OData.Apply(request, rows));
		}
	}

	/// <summary>The subset of OData v3 the app sends: and/or, eq/ne/lt/le/gt/ge, tolower, indexof, substringof, DateTime'…' literals.</summary>
	public static class OData
	{
		public static JArray Apply(HttpRequest request, List<JObject> rows)
		{
			// Unlike an OData service, which answers 400, an unparsable $filter or unknown
			// function throws FormatException out of the request, and a non-numeric $top or $skip
			// is just ignored.
			string filter = request.Query["$filter"], orderBy = request.Query["$orderby"], top = request.Query["$top"], skip = request.Query["$skip"];
			IEnumerable<JObject> result = rows;
			if (!string.IsNullOrWhiteSpace(filter))
			{
				var parser = new Parser(filter);
				// Tokens left over after the expression are never read, so trailing text that
				// OData would reject is dropped silently.
				var expression = parser.ParseOr();
				result = result.Where(r => Truth(expression(r)));
			}
			if (!string.IsNullOrWhiteSpace(orderBy))
			{
				IOrderedEnumerable<JObject> ordered = null;
				foreach (var clause in orderBy.Split(','))
				{
					var parts = clause.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 0)
					{
						continue;
					}
					var name = parts[0];
					var descending = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
					Func<JObject, object> key = r => Value(r, name);
					ordered = ordered == null
						? (descending ? result.OrderByDescending(key, Comparer.Instance) : result.OrderBy(key, Comparer.Instance))
						: (descending ? ordered.ThenByDescending(key, Comparer.Instance) : ordered.ThenBy(key, Comparer.Instance));
				}
				result = ordered ?? result;
			}
			if (int.TryParse(skip, out var s))
			{
				result = result.Skip(s);
			}
			// Negative values pass through: Skip treats them as zero and Take gives an empty page,
			// whereas OData accepts only non-negative integers.
			if (int.TryParse(top, out var t))
			{
				result = result.Take(t);
			}
			return new JArray(result);
		}

		static bool Truth(object v) => v is bool b && b;

		public static object Value(JObject row, string name)
		{
			var token = row.GetValue(name, StringComparison.OrdinalIgnoreCase);
			if (token == null)
			{
				// A property the row lacks reads as null instead of giving the error OData gives
				// for an unknown property, so "eq null" matches such rows.
				return null;
			}
			switch (token.Type)
			{
				case JTokenType.Date: return ((DateTime)token).ToUniversalTime();
				case JTokenType.Integer:
				case JTokenType.Float: return (double)token;
				case JTokenType.Boolean: return (bool)token;
				case JTokenType.String: return (string)token;
				case JTokenType.Null: return null;
				default: return token.ToString(Formatting.None);
			}
		}

		class Comparer : IComparer<object>
		{
			public static readonly Comparer Instance = new Comparer();

			public int Compare(object a, object b)
			{
				if (a == null || b == null)
				{
					return a == null ? (b == null ? 0 : -1) : 1;
				}
				if (a is double da && b is double db) return da.CompareTo(db);
				if (a is DateTime ta && b is DateTime tb) return ta.CompareTo(tb);
				if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
				if (a is string sa && b is DateTime) return Compare(ParseDate(sa), b);
				if (a is DateTime && b is string sb) return Compare(a, ParseDate(sb));
				// Strings compare ignoring case here, so Name eq 'smith' matches Smith, while
				// OData's eq on strings is case-sensitive.
				return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
			}
		}

		static DateTime ParseDate(string s) =>
			DateTime.Parse(s.Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

		class Parser
		{
			static readonly Regex TokenPattern = new Regex(@"\s*(DateTime'[^']*'|'(?:[^']|'')*'|-?\d+(?:\.\d+)?|[A-Za-z_][A-Za-z0-9_./]*|\(|\)|,)", RegexOptions.Compiled);
			readonly List<string> _tokens = new List<string>();
			int _position;

			public Parser(string text)
			{
				var index = 0;
				while (index < text.Length)
				{
					var match = TokenPattern.Match(text, index);
					if (!match.Success || match.Index != index)
					{
						if (char.IsWhiteSpace(text[index]))
						{
							index++;
							continue;
						}
						throw new FormatException($"Unexpected '{text.Substring(index)}' in $filter");
					}
					_tokens.Add(match.Groups[1].Value);
					index += match.Length;
				}
			}

			string Peek => _position < _tokens.Count ? _tokens[_position] : null;
			string Next() => _tokens[_position++];
			bool Is(string word) => Peek != null && Peek.Equals(word, StringComparison.OrdinalIgnoreCase);

			public Func<JObject, object> ParseOr()
			{
				var left = ParseAnd();
				while (Is("or"))
				{
					Next();
					var l = left; var r = ParseAnd();
					left = row => Truth(l(row)) || Truth(r(row));
				}
				return left;
			}

			Func<JObject, object> ParseAnd()
			{
				var left = ParseComparison();
				while (Is("and"))
				{
					Next();
					var l = left; var r = ParseComparison();
					left = row => Truth(l(row)) && Truth(r(row));
				}
				return left;
			}

			Func<JObject, object> ParseComparison()
			{
				var left = ParseValue();
				foreach (var op in new[] { "eq", "ne", "lt", "le", "gt", "ge" })
				{
					if (Is(op))
					{
						Next();
						var right = ParseValue();
						return row =>
						{
							var c = Comparer.Instance.Compare(left(row), right(row));
							switch (op)
							{
								case "eq": return c == 0;
								case "ne": return c != 0;
								case "lt": return c < 0;
								case "le": return c <= 0;
								case "gt": return c > 0;
								default: return c >= 0;
							}
						};
					}
				}
				return left;
			}

			Func<JObject, object> ParseValue()
			{
				var token = Next();
				if (token == "(")
				{
					var inner = ParseOr();
					Next();
					return inner;
				}
				if (token.StartsWith("DateTime'", StringComparison.Ordinal))
				{
					var date = ParseDate(token.Substring(9, token.Length - 10));
					return _ => date;
				}
				if (token.StartsWith("'", StringComparison.Ordinal))
				{
					var text = token.Substring(1, token.Length - 2).Replace("''", "'");
					return _ => text;
				}
				if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
				{
					return _ => number;
				}
				if (token == "true" || token == "false")
				{
					var b = token == "true";
					return _ => b;
				}
				if (token == "null")
				{
					return _ => null;
				}
				// Only tolower, toupper, indexof and substringof are known here; other OData v3
				// functions, such as startswith or length, throw.
				if (Peek == "(")
				{
					Next();
					var args = new List<Func<JObject, object>>();
					while (Peek != ")")
					{
						args.Add(ParseOr());
						if (Peek == ",") Next();
					}
					Next();
					switch (token.ToLowerInvariant())
					{
						case "tolower": return row => Convert.ToString(args[0](row), CultureInfo.InvariantCulture)?.ToLowerInvariant();
						case "toupper": return row => Convert.ToString(args[0](row), CultureInfo.InvariantCulture)?.ToUpperInvariant();
						case "indexof": return row => (double)(Convert.ToString(args[0](row), CultureInfo.InvariantCulture) ?? "").IndexOf(Convert.ToString(args[1](row), CultureInfo.InvariantCulture) ?? "", StringComparison.Ordinal);
						case "substringof": return row => (Convert.ToString(args[1](row), CultureInfo.InvariantCulture) ?? "").Contains(Convert.ToString(args[0](row), CultureInfo.InvariantCulture) ?? "", StringComparison.Ordinal);
						default: throw new FormatException($"Unknown function {token} in $filter");
					}
				}
				return row => Value(row, token);
			}
		}
	}
}
