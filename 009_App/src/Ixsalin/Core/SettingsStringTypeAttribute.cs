/*
 * Attribute that tags classes, structs, properties and interfaces with a SettingsStringType value,
 * which is set once in the constructor and read-only afterwards.
 */
using System;

namespace Ixsalin.Core
{
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Property
        | AttributeTargets.Interface)]
    public class SettingsStringTypeAttribute : Attribute
    {
        public SettingsStringTypeAttribute(SettingsStringType value)
        {
            Value = value;
        }

        public SettingsStringType Value
        {
            get;
            private set;
        }
    }
}
