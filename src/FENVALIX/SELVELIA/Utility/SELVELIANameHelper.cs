/*
 * Validates and takes apart asset names built from one grammar: a two-character prefix, a
 * two-letter category code, a six-to-nine-digit slot code, a sub-category letter A–J, five digits,
 * a "_Q…_QJ…" design segment and optional suffixes. The private patterns are composed from shared
 * fragments, so changing one fragment affects every validator and extractor built on it. IsValid*
 * methods answer yes or no with anchored patterns. Get* methods pull a piece out of a name and
 * return null, -1 or 0 when nothing matches. GetSlotPrefabName and the variation helpers build on
 * the validators and add their own string arithmetic.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FENVALIX.SELVELIA.Utility
{
    public static class SELVELIANameHelper
    {
        private const string CAT_CODE_REGEX_PATTERN = @"([A-Z]{2})";
        private const string SLOT_CODE_REGEX_PATTERN = @"([0-9]{6,9})";
        private const string SUB_CAT_REGEX_PATTERN = @"([A-J])";
        private const string SELVELIA_MID_REGEX_PATTERN = @"_Q[0-9]_[A-Z]_QJ[A-Za-z0-9]{4}";
        private const string SELVELIA_END_REGEX_PATTERN = @"(?:.selvelia)?$";
        /// <summary>
        /// Alternation binds loosest, so when this is appended to the prefix the full pattern
        /// accepts either a complete name ending in "_NN" or, on their own, "OptionN", "NN" or
        /// "方案N" with one or two digits.
        /// </summary>
        private const string VARIATION_END_REGEX_PATTERN = @"_[\d]{2}$|^Option\d{1,2}$|^\d{2}$|^方案\d{1,2}$";

        private const string SLOT_PREFIX_PATTERN = @"[G|M|F|Z|K|C|Y|V|X][2|3]";
        /// <summary>
        /// Unanchored slot ID such as "CG123456A", used both to validate and to find a slot ID
        /// inside a longer name.
        /// </summary>
        private const string SLOT_ID_REGEX_PATTERN = CAT_CODE_REGEX_PATTERN + SLOT_CODE_REGEX_PATTERN + SUB_CAT_REGEX_PATTERN;
        private const string PART_NAME_REGEX_PATTERN = @"^[G|M|F|Z|K|C|Y|V|X][2|3]" + CAT_CODE_REGEX_PATTERN + SLOT_CODE_REGEX_PATTERN + SUB_CAT_REGEX_PATTERN + @"[\d]{5}";
        private const string SELVELIA_NAME_REGEX_PATTERN = @"^[G|M|F|Z|K|C|Y|V|X][2|3]" + CAT_CODE_REGEX_PATTERN + SLOT_CODE_REGEX_PATTERN + SUB_CAT_REGEX_PATTERN + @"[\d]{5}" + SELVELIA_MID_REGEX_PATTERN + SELVELIA_END_REGEX_PATTERN;
        private const string VARIATION_NAME_REGEX_PATTERN = @"^[G|M|F|Z|K|C|Y|V|X][2|3]" + CAT_CODE_REGEX_PATTERN + SLOT_CODE_REGEX_PATTERN + SUB_CAT_REGEX_PATTERN + @"[\d]{5}" + SELVELIA_MID_REGEX_PATTERN + VARIATION_END_REGEX_PATTERN;
        private const string SLOT_PREFAB_REGEX_PATTERN = @"^SS_[G|M|F|Z|K|C|Y|V|X][2|3]" + CAT_CODE_REGEX_PATTERN + SLOT_CODE_REGEX_PATTERN + SUB_CAT_REGEX_PATTERN + "$";

        private const string COLOR_CODE_REGEX_PATTERN = @"([01]\d{2})";
        /// <summary>
        /// Captures the three colour digits right after the two leading letters, the first of them
        /// 0 or 1, e.g. "010" in "CA010_AA".
        /// </summary>
        private const string MAT_NAME_REGEX_PATTERN = @"^[A|C|G][A-Z]" + COLOR_CODE_REGEX_PATTERN + "";

        private const string MATLIB_A_REGEX_PATTERN = @"^A[A-Z]\d{3}_[A-Z]{2}"; // AA010_AA
        private const string MATLIB_C_REGEX_PATTERN = @"^C[A-Z]\d{3}_[A-Z]{2}_\d{6}"; // CA010_AA_220218
        private const string MATLIB_G1_REGEX_PATTERN = @"^G[A-Z]\d{3}_\d{6}_[A-Za-z0-9]{4}"; // GA010_220218_F110
        private const string MATLIB_G2_REGEX_PATTERN = @"^G[A-Z]\d{3}_\d{6}_\d{8}_\d{2}"; // GA010_220219_20220219_01

        public static bool IsValidSELVELIAName(string input)
        {
            return Regex.IsMatch(input, SELVELIA_NAME_REGEX_PATTERN);
        }

        public static bool IsValidVariationName(string input)
        {
            return Regex.IsMatch(input, VARIATION_NAME_REGEX_PATTERN);
        }

        public static bool IsValidPartName(string input)
        {
            // PART_NAME_REGEX_PATTERN is already anchored at the start; the added "$" rejects
            // anything after the five digits.
            return Regex.IsMatch(input, "^" + PART_NAME_REGEX_PATTERN + "$");
        }

        public static bool IsValidSlotName(string input)
        {
            // Accepts three forms: a bare slot ID such as "CG123456A", the same ID behind a
            // two-character prefix such as "M2CG123456A", and that prefixed form behind "SS_".
            return Regex.IsMatch(input, "^" + SLOT_ID_REGEX_PATTERN + "$") ||
                Regex.IsMatch(input, "^" + SLOT_PREFIX_PATTERN + SLOT_ID_REGEX_PATTERN + "$") ||
                Regex.IsMatch(input, "SS_" + SLOT_PREFIX_PATTERN + SLOT_ID_REGEX_PATTERN + "$");
        }

        public static bool IsValidSlotPrefabName(string input)
        {
            return Regex.IsMatch(input, SLOT_PREFAB_REGEX_PATTERN);
        }

        public static bool IsValidMaterialName(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            if (input.Length > 0)
            {
                // The first letter picks the library pattern, any other first letter is rejected,
                // and "$" is added so nothing may follow the pattern.
                switch (input[0])
                {
                    case 'A':
                        return Regex.IsMatch(input, MATLIB_A_REGEX_PATTERN + "$");
                    case 'C':
                        return Regex.IsMatch(input, MATLIB_C_REGEX_PATTERN + "$");
                    case 'G':
                        return Regex.IsMatch(input, MATLIB_G1_REGEX_PATTERN + "$") || Regex.IsMatch(input, MATLIB_G2_REGEX_PATTERN + "$");
                    default:
                        break;
                }
            }

            return false;
        }

        public static bool IsValidSELVELIAImageName(string input)
        {
            return Regex.IsMatch(input, "^" + PART_NAME_REGEX_PATTERN + SELVELIA_MID_REGEX_PATTERN + @".jpg$");
        }

        public static bool IsValidSELVELIAVariationImageName(string input)
        {
            return Regex.IsMatch(input, "^" + PART_NAME_REGEX_PATTERN + SELVELIA_MID_REGEX_PATTERN + @"_\d{2}.jpg$");
        }

        public static string GetCategoryCode(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Unanchored, so a slot ID is found anywhere; in "M2CG123456A00001_…" the match
                // starts at "CG", and that code is returned.
                Match match = Regex.Match(input, SLOT_ID_REGEX_PATTERN); // checks if it is a slot first
                if (match.Success)
                {
                    return match.Value.Substring(0, 2);
                }
                else
                {
                    // For a material such as "CA010_AA" no slot ID is found, the material pattern
                    // matches "CA010" and the single letter "A" is returned, so materials yield
                    // one character where slots yield two.
                    match = Regex.Match(input, MAT_NAME_REGEX_PATTERN); // checks if it is a material
                    if (match.Success)
                    {
                        // extract cat code from str
                        return match.Value.Substring(1, 1);
                    }
                }
            }
            return null;
        }

        public static string GetSlotID(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                Match match = Regex.Match(input, SLOT_ID_REGEX_PATTERN);
                if (match.Success)
                {
                    return match.Value;
                }
            }
            return null;
        }

        public static string GetPartID(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Anchored at the start; returns the name up to the five digits after the
                // sub-category letter and drops any design segment.
                Match match = Regex.Match(input, PART_NAME_REGEX_PATTERN);
                if (match.Success)
                {
                    return match.Value;
                }
            }
            return null;
        }

        public static string GetQJOID(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Anchored at the start. Returns the design ID without any ".selvelia" or "_NN" suffix.
                Match match = Regex.Match(input, "^" + PART_NAME_REGEX_PATTERN + SELVELIA_MID_REGEX_PATTERN);
                if (match.Success)
                {
                    return match.Value;
                }
            }
            return null;
        }

        public static string GetSlotPrefabName(string slotCode)
        {
            if (IsValidSlotName(slotCode))
            {
                int waste = -1;
                if (slotCode.StartsWith("SS_", StringComparison.Ordinal))
                {
                    // it is already a prefab name
                    return slotCode;
                }
                // A digit in the second position means the name starts with a two-character prefix
                // such as "M2", so only "SS_" is added.
                if (int.TryParse(slotCode[1].ToString(), out waste))
                {
                    // it already carries a prefix, no morphing is needed
                    return string.Format("SS_{0}", slotCode);
                }

                // A category code not in the switch keeps "F" after the exception is logged, so a
                // prefab name is still produced.
                string prefix = "F";
                string catCode = slotCode.Substring(0, 2);
                switch (catCode)
                {
                    case "CG":
                    case "WY":
                    case "SX":
                    case "ME":
                    case "CK":
                    case "LC":
                        prefix = "M";
                        break;

                    case "ZJ":
                    case "SF":
                        prefix = "F";
                        break;

                    case "PG":
                    case "BY":
                        prefix = "Z";
                        break;

                    case "JZ":
                    case "ZG":
                        prefix = "K";
                        break;

                    case "ZS":
                        prefix = "C";
                        break;

                    case "ZX":
                    case "PD":
                    case "YY":
                    case "JJ":
                        prefix = "Y";
                        break;

                    case "DP":
                    case "HS":
                    case "BG":
                        prefix = "V";
                        break;

                    case "WJ":
                        prefix = "X";
                        break;

                    default:
                        Debug.LogException(new NotImplementedException("Unhandled catCode to bigCat conversion::" + catCode));
                        break;
                }

                // Starting at 1, each digit found at positions 7, 10, 13 and so on adds one. For a
                // bare ID, position 7 is always a digit, so slot codes of six to eight digits give
                // 2 and nine digits give 3. For example, "CG123456A" gives "SS_M2CG123456A".
                int index = 1;
                for (int i = 7; i < slotCode.Length; i += 3)
                {
                    if (int.TryParse(slotCode[i].ToString(), out waste))
                    {
                        index += 1;
                    }
                }

                return string.Format("SS_{0}{1}{2}", prefix, index, slotCode);
            }
            return null;
        }

        public static int GetColorCode(string input)
        {
            if (IsValidMaterialName(input))
            {
                string colorStr = Regex.Match(input, MAT_NAME_REGEX_PATTERN).Groups[1].Value;
                int colorCode = -1;
                // TryParse sets colorCode to 0 when it fails, so a valid material whose digits
                // start with 2 to 9, such as "AA210_AA", returns 0 rather than -1.
                int.TryParse(colorStr, out colorCode);
                return colorCode;
            }
            return -1;
        }

        public static string GetFormattedVariationName(string variationName)
        {
            if (!string.IsNullOrEmpty(variationName) && IsValidVariationName(variationName))
            {
                int index = GetIndexFromVariationName(variationName);
                // An index of 0, as in a name ending "_00", gives null rather than "方案0".
                if (index > 0)
                {
                    return string.Format("方案{0}", index);
                }
            }
            return null;
        }

        public static int GetIndexFromVariationName(string variationName)
        {
            int index = 0;
            int placeValue = 1;
            if (!string.IsNullOrEmpty(variationName))
            {
                if (IsValidVariationName(variationName))
                {
                    // Reads trailing digits right to left, weighting each by a growing power of
                    // ten, and stops at the first non-digit: "…_07" gives 7 and "方案12" gives 2 +
                    // 1×10 = 12.
                    for (int i = variationName.Length - 1; i >= 0; i--)
                    {
                        if (Char.IsDigit(variationName[i]))
                        {
                            index += int.Parse(variationName[i].ToString()) * placeValue;
                            placeValue *= 10;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // An invalid name is logged and yields 0, the same value as null or empty
                    // input.
                    Debug.LogException(new FormatException("Invalid variation name::" + variationName));
                }
            }
            return index;
        }

        public static string GetCleanedupMaterialName(string rawMatName)
        {
            if (!string.IsNullOrEmpty(rawMatName) && rawMatName.Length > 0)
            {
                char matTypeChar = rawMatName[0];
                string pattern = "";
                Match match;
                // A and C names are cut to their library pattern's match, dropping anything after
                // it, so "CA010_AA_123456_x" becomes "CA010_AA_123456".
                switch (matTypeChar)
                {
                    case 'A':
                        pattern = MATLIB_A_REGEX_PATTERN;
                        break;

                    case 'C':
                        pattern = MATLIB_C_REGEX_PATTERN;
                        break;

                    case 'G':
                    default:
                        // The longer G2 form is tried first because G1's four-character tail would
                        // also match the start of a G2 name: for "GA010_111111_22222222_01", G1
                        // alone would give "GA010_111111_2222".
                        match = Regex.Match(rawMatName, MATLIB_G2_REGEX_PATTERN);
                        if (!match.Success)
                        {
                            match = Regex.Match(rawMatName, MATLIB_G1_REGEX_PATTERN);
                        }
                        if (match.Success)
                        {
                            return match.Value;
                        }
                        // G names, and names with any other first letter, that match neither form
                        // come back unchanged.
                        return rawMatName;
                }

                match = Regex.Match(rawMatName, pattern);
                if (match.Success)
                {
                    return match.Value;
                }
            }
            // An A or C name that does not match its pattern is also returned as given.
            return rawMatName;
        }
    }
}
