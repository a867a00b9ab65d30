/*
 * Builds localized description text for upgrade characteristics by putting level values into
 * translated strings. CombineAdditionalDescriptions takes one UpgradeDescription by index,
 * translates each of its description keys with the matching space-separated value string, and
 * joins the lines with newlines. In each translated string every '#' or '%' is replaced by the
 * next parsed value, and '%' keeps a percent sign after the value.
 */
using System;
using System.Globalization;
using System.Text;
using UI.Configs;
using UnityEngine;

namespace UI.UGUI
{
    public static class UpgradesDescriptionHelper
    {
        /// <summary>
        /// Returns "" and logs an error for a null array or an out-of-range index. Description i
        /// pairs with CharacteristicsValues[i]; descriptions beyond the values get an empty value
        /// and are translated without substitution. No newline follows the last line.
        /// </summary>
        public static string CombineAdditionalDescriptions(UpgradeDescription[] additionalDescriptions, int index)
        {
            var output = "";
            if (additionalDescriptions == null || additionalDescriptions.Length <= index || index < 0)
            {
                Debug.LogError("No description for index " + index);
                return output;
            }

            for (int i = 0; i < additionalDescriptions[index].Descriptions.Length; i++)
            {
                var val = additionalDescriptions[index].CharacteristicsValues.Length > i ? additionalDescriptions[index].CharacteristicsValues[i] : "";
                output += TranslateWithExtraParams(additionalDescriptions[index].Descriptions[i], val);
                if (i < additionalDescriptions[index].Descriptions.Length - 1)
                {
                    output += "\n";
                }
            }

            return output;
        }

        /// <summary>
        /// Values are parsed as ints first; if any token fails int.Parse, all are reparsed as
        /// invariant-culture floats, and a token that fails that too lets FormatException escape.
        /// Example: "10 20" with the translation "Deals # damage, +% speed" gives "Deals 10 damage,
        /// +20% speed".
        /// </summary>
        private static string TranslateWithExtraParams(string localizeString, string levelParameter)
        {
            if (string.IsNullOrEmpty(levelParameter))
            {
                return Localization.Get(localizeString);
            }
            
            var splitLevelParameter = levelParameter.Split(' ');
            int[] intLevelParams = null;
            float[] floatLevelParams = null;
            bool isInt = true;

            try
            {
                intLevelParams = Array.ConvertAll(splitLevelParameter, s => int.Parse(s));
            }
            catch (FormatException)
            {
                floatLevelParams = Array.ConvertAll(splitLevelParameter, s => float.Parse(s, CultureInfo.InvariantCulture));
                isInt = false;
            }
            
            var translatedString = Localization.Get(localizeString);
            var stringBuilder = new StringBuilder();
            var index = 0;
            // Every '#' and '%' in the translation takes the next value, so a literal percent sign
            // is also treated as a placeholder.
            foreach (var charter in translatedString)
            {
                switch (charter)
                {
                    case '#':
                        stringBuilder.Append(isInt ? GetLevelIndex(intLevelParams, index) : GetLevelIndex(floatLevelParams, index));
                        index++;
                        break;
                    case '%':
                        stringBuilder.Append($"{(isInt ? GetLevelIndex(intLevelParams, index) : GetLevelIndex(floatLevelParams, index))}%");
                        index++;
                        break; 
                    default:
                        stringBuilder.Append(charter);
                        break;
                }
            }

            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// Once placeholders outnumber values the last value is repeated, and an empty array yields
        /// 0; the float overload below follows the same rule.
        /// </summary>
        private static int GetLevelIndex(int[] levels, int index)
        {
            if (levels.Length == 0)
            {
                return 0;
            }

            if (index >= levels.Length)
            {
                return levels[levels.Length - 1];
            }

            return levels[index];
        }
                
        private static float GetLevelIndex(float[] levels, int index)
        {
            if (levels.Length == 0)
            {
                return 0;
            }

            if (index >= levels.Length)
            {
                return levels[levels.Length - 1];
            }

            return levels[index];
        }
    }
}
