using System;
using System.ComponentModel;

namespace Mitator.OutlookClient.Common.Extensions
{
    public static class EnumExtensions
    {
        private const string EnumValueExpectedString = "The value must be an enum.";
        private const string EnumValueExpectedEnum = "enumerationValue";

        /// <summary>
        /// Returns the DescriptionAttribute of a enum value
        /// </summary>
        /// <param name="enumerationValue">the enum</param>
        /// <returns>the description of the enum, if not found the ToString() value</returns>
        public static string GetDescription<T>(this T enumerationValue) where T : struct
        {
            // The struct constraint still allows non-enum types, so the check has to be made at
            // run time.
            Type type = enumerationValue.GetType();

            if (!type.IsEnum)
            {
                throw new ArgumentException(EnumValueExpectedString, EnumValueExpectedEnum);
            }

            // A value with no named member, such as a combined flags value, finds no member and
            // falls through to ToString.
            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                var description = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (description != null && description.Length > 0)
                {
                    return ((DescriptionAttribute)description[0]).Description;
                }
            }

            // nothing found, use the value itself
            return enumerationValue.ToString();
        }
    }
}
