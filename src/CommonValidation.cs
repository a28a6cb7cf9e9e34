using System;
using PanelDefinition;

namespace Validation
{
    /// <summary>
    /// Comparisons and lookups shared by the panel validation classes.
    /// </summary>
    internal static class CommonValidation
    {
        public static bool StringValuesEqual(IObjectInstance obj1, IObjectInstance obj2)
        {
            return StringValuesEqual(obj1, obj2, false);
        }

        /// <summary>
        /// Compares the two values as text. A null or empty value equals nothing, so clearing a
        /// code never clashes with another blank code. Sensor and bus device IDs pass ignoreCase.
        /// </summary>
        public static bool StringValuesEqual(IObjectInstance obj1, IObjectInstance obj2, bool ignoreCase)
        {
            string value1 = Convert.ToString(obj1.Value);
            string value2 = Convert.ToString(obj2.Value);
            if (string.IsNullOrEmpty(value1) || string.IsNullOrEmpty(value2))
                return false;
            return string.Equals(value1, value2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string arrayPath, string elementPath, IPanelInstance panel)
        {
            return FindEqualObjectInstance(obj, arrayPath, elementPath, panel, false);
        }

        /// <summary>
        /// Returns the first element of the array, other than obj, whose value equals obj's; the
        /// "()" in elementPath is replaced with each index. Null when there is none.
        /// </summary>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string arrayPath, string elementPath, IPanelInstance panel, bool ignoreCase)
        {
            IObjectInstance array = panel[arrayPath];
            if (array == null || !array.IsArray)
                return null;

            for (int i = 0; i < array.ObjectCount; i++)
            {
                IObjectInstance other = panel[elementPath.Replace("()", "(" + i + ")")];
                if (other != null && other.FullObjectID != obj.FullObjectID && StringValuesEqual(obj, other, ignoreCase))
                    return other;
            }
            return null;
        }

        /// <summary>
        /// Returns the first of the listed names or IDs, other than obj, whose value equals obj's.
        /// Paths that find nothing are skipped.
        /// </summary>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string[] paths, IPanelInstance panel)
        {
            foreach (string path in paths)
            {
                IObjectInstance other = panel[path];
                if (other != null && other.FullObjectID != obj.FullObjectID && StringValuesEqual(obj, other))
                    return other;
            }
            return null;
        }

        /// <summary>
        /// As the array form, but only codes whose partition value equals partitionObj's count.
        /// </summary>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, IObjectInstance partitionObj, string arrayPath, string codePath, string partitionPath, IPanelInstance panel)
        {
            IObjectInstance array = panel[arrayPath];
            if (array == null || !array.IsArray)
                return null;

            for (int i = 0; i < array.ObjectCount; i++)
            {
                IObjectInstance other = panel[codePath.Replace("()", "(" + i + ")")];
                IObjectInstance otherPartition = panel[partitionPath.Replace("()", "(" + i + ")")];
                if (other != null && otherPartition != null && other.FullObjectID != obj.FullObjectID && StringValuesEqual(obj, other)
                    && Convert.ToString(partitionObj.Value) == Convert.ToString(otherPartition.Value))
                    return other;
            }
            return null;
        }

        public static bool BoolValuesTrue(IObjectInstance obj1, IObjectInstance obj2)
        {
            return Convert.ToBoolean(obj1.Value) && Convert.ToBoolean(obj2.Value);
        }

        /// <summary>
        /// True for a number or a string of digits only; false for null, "" and anything else.
        /// </summary>
        public static bool IsNumeric(object value)
        {
            TypeCode code = Convert.GetTypeCode(value);
            if (code == TypeCode.String)
            {
                string text = (string)value;
                foreach (char c in text)
                {
                    if (c < '0' || c > '9')
                        return false;
                }
                return text.Length > 0;
            }
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        /// <summary>
        /// The version with the components given ("3.6" is not "3.6.0"), or an empty Version when
        /// the text does not parse.
        /// </summary>
        public static Version VersionTryParse(string text)
        {
            Version version;
            return Version.TryParse(text, out version) ? version : new Version();
        }
    }
}
