/// <summary>
/// Holds seven shared static string-to-int dictionaries; none is initialized here, so each stays
/// null until something assigns it, and a lookup before that throws NullReferenceException.
/// </summary>
internal class LookupTables {
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableOne;
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableTwo;
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableThree;
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableFour;
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableFive;
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableSix;
	internal static System.Collections.Generic.Dictionary<string, int> LookupTableSeven;
}
