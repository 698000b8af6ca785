/*
 * Attribute carrying one SettingsStringType value, applicable to classes, structs, properties and
 * interfaces, and fixed at construction.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Interface)]
    public class SettingsStringTypeAttribute :
        Attribute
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
