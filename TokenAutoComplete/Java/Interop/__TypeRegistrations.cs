/*
 * Tells the runtime how to turn Java class names in the tokenautocomplete package into managed
 * types. RegisterPackages pairs the package prefix with a lookup function, and that function
 * searches a table of Java-to-managed name pairs that it builds on its first call.
 */
namespace Java.Interop {
	internal class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			// The two arrays are parallel: the package at each index is handled by the converter
			// at the same index.
			TypeManager.RegisterPackages (
					new[]{
						"com/tokenautocomplete",
					},
					new System.Converter<string, System.Type>[]{
						lookup_com_tokenautocomplete_package,
					});
		}

		/// <summary>
		/// Returns null both when the Java name has no mapping and when Type.GetType cannot resolve
		/// the mapped name.
		/// </summary>
		private static System.Type Lookup (string[] mappings, string javaType)
		{
			var name = TypeManager.LookupTypeMapping (mappings, javaType);
			if (name == null)
				return null;
			return System.Type.GetType (name);
		}

		static string[] package_com_tokenautocomplete_mappings;

		static System.Type lookup_com_tokenautocomplete_package (string klass)
		{
			// The table is built on the first lookup and reused afterwards. Each entry is a Java
			// class name, a colon, and then the managed type name; nested classes are marked with
			// $ on the Java side and / on the managed side.
			if (package_com_tokenautocomplete_mappings == null) {
				package_com_tokenautocomplete_mappings = new string[]{
					"com/tokenautocomplete/CharacterTokenizer:TokenAutoComplete.CharacterTokenizer",
					"com/tokenautocomplete/CountSpan:TokenAutoComplete.CountSpan",
					"com/tokenautocomplete/FilteredArrayAdapter:TokenAutoComplete.FilteredArrayAdapter",
					"com/tokenautocomplete/FilteredArrayAdapter$AppFilter:TokenAutoComplete.FilteredArrayAdapter/AppFilter",
					"com/tokenautocomplete/HintSpan:TokenAutoComplete.HintSpan",
					"com/tokenautocomplete/TokenCompleteTextView:TokenAutoComplete.TokenCompleteTextView",
					"com/tokenautocomplete/TokenCompleteTextView$SavedState:TokenAutoComplete.TokenCompleteTextView/SavedState",
					"com/tokenautocomplete/TokenCompleteTextView$TokenClickStyle:TokenAutoComplete.TokenCompleteTextView/TokenClickStyle",
					"com/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle:TokenAutoComplete.TokenCompleteTextView/TokenDeleteStyle",
					"com/tokenautocomplete/TokenCompleteTextView$TokenImageSpan:TokenAutoComplete.TokenCompleteTextView/TokenImageSpan",
					"com/tokenautocomplete/TokenCompleteTextView$TokenInputConnection:TokenAutoComplete.TokenCompleteTextView/TokenInputConnection",
					"com/tokenautocomplete/TokenCompleteTextView$TokenSpanWatcher:TokenAutoComplete.TokenCompleteTextView/TokenSpanWatcher",
					"com/tokenautocomplete/TokenCompleteTextView$TokenTextWatcher:TokenAutoComplete.TokenCompleteTextView/TokenTextWatcher",
					"com/tokenautocomplete/ViewSpan:TokenAutoComplete.ViewSpan",
				};
			}

			return Lookup (package_com_tokenautocomplete_mappings, klass);
		}
	}
}
