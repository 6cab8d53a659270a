// Stands in for Xamarin.Forms (Xamarin.Forms.Xaml attributes). A small working replacement; it draws nothing.
using System;

namespace Xamarin.Forms.Xaml
{
	/// <summary>
	/// Declares the XAML compilation flags and two attributes that only store their constructor
	/// values.
	/// </summary>
	[Flags]
	public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
	public sealed class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
		public XamlCompilationOptions XamlCompilationOptions { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class XamlFilePathAttribute : Attribute
	{
		public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
		public string FilePath { get; }
	}
}
