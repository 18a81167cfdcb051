using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace Mitator.OutlookClient.Common.Converter
{
    /// <summary>
    /// Converts text to enum values and Windows Forms images to the COM picture type.
    /// </summary>
    public static class TypeConverter
    {
        #region Static methods
        /// <summary>
        /// Method to convert a value to the desired enum.
        /// </summary>
        /// <param name="enumType">
        /// Type of target enum.
        /// </param>
        /// <param name="value">
        /// Value of target enum to get from enum type.
        /// </param>
        /// <param name="defaultValue">
        /// Value returned when nothing matches.
        /// </param>
        /// <returns>
        /// Int of desired enum.
        /// </returns>
        public static int ToEnum(Type enumType, string value, object defaultValue)
        {
            // Returns the default at once for a missing type, a non-enum type or empty text, and
            // the default must unbox to int, otherwise the cast throws.
            if (enumType == null || !enumType.IsEnum || string.IsNullOrEmpty(value))
            {
                return (int)defaultValue;
            }

            object matchedEnum = null;
            var enumValues = System.Enum.GetValues(enumType);
            // Numeric text is tried first, so "1" matches the member whose value is 1 even if
            // another member's name or EnumMember value is "1".
            matchedEnum = MatchEnumByInt(value, enumValues);

            if (matchedEnum == null)
            {
                matchedEnum = MatchEnumByName(enumType, value, enumValues);
            }

            if (matchedEnum == null)
            {
                // This is the last attempt, matching against EnumMember values case-insensitively,
                // so the serialized wire name can be used.
                foreach (var field in enumType.GetFields())
                {
                    if (field.GetCustomAttributes(typeof(EnumMemberAttribute), true) is EnumMemberAttribute[] attribs
                        && attribs.FirstOrDefault(x => value.Equals(x.Value, StringComparison.InvariantCultureIgnoreCase))
                        != null)
                    {
                        // The enum type is passed as the target argument, which a static enum
                        // field ignores.
                        matchedEnum = field.GetValue(enumType);
                        break;
                    }
                }
            }

            // Casting the boxed enum to int works only for int-based enums, and other underlying
            // types throw here.
            return matchedEnum == null ? (int)defaultValue : (int)matchedEnum;
        }

        /// <summary>
        /// Converts an image to the COM picture type, for example to use it as an icon.
        /// </summary>
        public static stdole.IPictureDisp ToIPictureDisp(Image image)
        {
            return AxHostConverter.ImageToPictureDisp(image);
        }

        /// <summary>
        /// Method to match enum by name (e.g. if value EnumValueWithOne -> 1)
        /// </summary>
        /// <param name="enumType">
        /// Target type by which should match.
        /// </param>
        /// <param name="value">
        /// Value which should match.
        /// </param>
        /// <param name="enumValues">
        /// All possible values.
        /// </param>
        /// <returns>
        /// Matched object.
        /// </returns>
        private static object MatchEnumByName(Type enumType, string value, Array enumValues)
        {
            var enumNames = System.Enum.GetNames(enumType);
            object matchedEnum = null;

            for (var i = 0; i < enumNames.Length; i++)
            {
                // The search stops at the first name that matches ignoring case under the current
                // culture, so the result depends on the current culture.
                if (enumNames[i].Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    matchedEnum = enumValues.GetValue(i);
                    break;
                }
            }

            return matchedEnum;
        }

        /// <summary>
        /// Method to match enum by int (e.g. if value is 1 -> EnumValueWithOne)
        /// </summary>
        /// <param name="value">
        /// Value which should match.
        /// </param>
        /// <param name="enumValues">
        /// All possible values.
        /// </param>
        /// <returns>
        /// Matched object.
        /// </returns>
        private static object MatchEnumByInt(string value, Array enumValues)
        {
            object matchedEnum = null;

            foreach (var enumValue in enumValues)
            {
                // The text must equal the decimal form exactly, so " 1" or "01" do not match value
                // 1.
                if (Convert.ToString((int)enumValue).Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    matchedEnum = enumValue;
                    break;
                }
            }

            return matchedEnum;
        }
        #endregion Static methods

        #region Helper subclasses

        /// <summary>
        /// Derives from AxHost only to reach its protected static GetIPictureDispFromPicture; this
        /// class is never hosted as a control.
        /// </summary>
        private class AxHostConverter : System.Windows.Forms.AxHost
        {
            public AxHostConverter()
                : base(null)
            {
            }

            public static stdole.IPictureDisp ImageToPictureDisp(Image image)
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }
        }
        #endregion Helper subclasses
    }
}
