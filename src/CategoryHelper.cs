/*
 * Splits a sub-category code into its first two characters and one character that follows an
 * underscore, and joins such parts back with an underscore.
 */
using UnityEngine;

public class CategoryHelper
{
	public static string GetCatSmall(string subCatCode)
	{
		if (string.IsNullOrWhiteSpace (subCatCode) || subCatCode.Length < 2)
			return "";

		// For "AB_C" the second-to-last character is "_", giving "C"; "ABCD" gives "".
		if (subCatCode.Substring(subCatCode.Length-2 ,1) == "_")
			return subCatCode.Substring (subCatCode.Length-1,1);

		else
			return "";
	}

	public static string GetCatMed(string subCatCode)
	{
		if (string.IsNullOrWhiteSpace (subCatCode) || subCatCode.Length < 2 )
			return "";

		return subCatCode.Substring (0,2);
	}

	public static string GetCategory(string catMed, string catSmall)
	{
		if (string.IsNullOrWhiteSpace (catMed))
			return "";

		if (!string.IsNullOrWhiteSpace (catMed) && !string.IsNullOrWhiteSpace (catSmall))
			return catMed + "_" + catSmall;
		else
			return catMed;
	}
}
