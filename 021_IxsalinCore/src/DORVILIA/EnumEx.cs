/*
 * Turns an enum value into readable text, preferring a Description attribute on its member and
 * otherwise falling back to ToString.
 */
namespace Ixsalin.Core.DORVILIA
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Reflection;

    #endregion

    public static class EnumEx
    {
        #region Public Methods and Operators

        public static string GetDescription(this Enum value)
        {
            var fi = value.GetType().GetField(value.ToString());
            // A value matching no single member, such as an undefined 5 whose ToString gives "5",
            // finds no field and returns that text.
            if (fi == null)
            {
                return value.ToString();
            }

            var attribute =
                Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;

            return attribute != null ? attribute.Description : value.ToString();
        }

        #endregion
    }
}
