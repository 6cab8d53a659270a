// Stands in for Xamarin.Forms (the XAML loader). A small working replacement; it draws nothing.
using System;

namespace Xamarin.Forms.Xaml
{
	public static class Extensions
	{
		public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml) => view;
	}

	static class TypeConversion
	{
		internal static object FromString(string value, Type type) => value;
	}
}
