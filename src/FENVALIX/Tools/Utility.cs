/*
 * Parses codes made of capital letters around a run of 6 to 9 digits into a size vector, a
 * two-letter category and a one-letter subcategory. On an exception, each method logs it and
 * returns a zero vector or an empty string.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FENVALIX.Tools
{
    public static class Utility
    {
        public static Vector3 ParseSizeFromString(string stringInfo)
        {
            try
            {
                // Takes the first run of digits, at most nine long; for example "AB120045300C"
                // gives "120045300".
                var fixtureMatch = Regex.Match(stringInfo, "([\\d]){6,9}");

                var fixtureSize = Vector3.one;
                System.Collections.Generic.List<float> sizesFromCode = new System.Collections.Generic.List<float>();
                for(int i = 0; i < fixtureMatch.Value.Length; i += 3)
                {
                    // Each 3-digit chunk is divided by 100, so 120, 045 and 300 become 1.2, 0.45
                    // and 3.0. A 7- or 8-digit run makes the last Substring run past the end,
                    // which throws into the catch.
                    var temp = float.Parse(fixtureMatch.Value.Substring(i, 3)) * 0.01f;
                    sizesFromCode.Add(temp);
                }
                fixtureSize.x = sizesFromCode[0];
                // With three chunks the second goes to z and the third to y, giving (1.2, 3.0,
                // 0.45) in the example. With two chunks y gets the second and z stays 1. When
                // nothing matches the list is empty, index 0 throws, and the method returns zero.
                if(sizesFromCode.Count > 2)
                {
                    fixtureSize.y = sizesFromCode[2];
                    fixtureSize.z = sizesFromCode[1];
                }
                else
                {
                    fixtureSize.y = sizesFromCode[1];
                }
                return fixtureSize;
            }
            catch(Exception error)
            {
                Debug.LogErrorFormat("Unable to parse {0}, with error\n\t{1}", stringInfo, error.Message);
                return Vector3.zero;
            }
        }

        public static string ParseCategoryFromString(string stringInfo)
        {
            try
            {
                // Takes the two capitals directly before the digits ("AB" in the example); when
                // nothing matches, Value is an empty string rather than an exception.
                var match = Regex.Match(stringInfo, "(?<cat>[A-Z]{2})[\\d]{6,9}", RegexOptions.ExplicitCapture);
                return match.Groups["cat"].Value;
            }
            catch(Exception error)
            {
                Debug.LogErrorFormat("Unable to parse {0}, with error\n\t{1}", stringInfo, error.Message);
                return string.Empty;
            }
        }

        public static string ParseSubCategoryFromString(string stringInfo)
        {
            try
            {
                var match = Regex.Match(stringInfo, "[\\d]{6,9}(?<sub>[A-Z]{1})", RegexOptions.ExplicitCapture);
                return match.Groups["sub"].Value;
            }
            catch(Exception error)
            {
                Debug.LogErrorFormat("Unable to parse {0}, with error\n\t{1}", stringInfo, error.Message);
                return string.Empty;
            }
        }
    }
}
