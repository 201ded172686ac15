/*
 * Marks properties for RegistrySerializer: a RegistryKey property is a nested object stored in the
 * subkey Prefix\Name, and a RegistryValue property is one named value; Name falls back to the
 * property's own name.
 */
using System;
using System.Reflection;
using Microsoft.Win32;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public abstract class NamedAttribute : Attribute
    {
        public string Name { get; set; }

        public string GetName(PropertyInfo propInfo)
        {
            if (string.IsNullOrEmpty(Name))
                return propInfo.Name;
            return Name;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class RegistryKeyAttribute : NamedAttribute
    {
        public string Prefix { get; set; }
        /// <summary>
        /// Delete makes removal also delete the whole Prefix\Name key path.
        /// </summary>
        public bool Delete { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class RegistryValueAttribute : NamedAttribute
    {
        public RegistryValueKind ValueKind { get; set; }
        public object Value { get; set; }

        public RegistryValueKind GetValueKind(object o)
        {
            // Without an explicit kind, strings map to String, ints to DWord and anything else to
            // String.
            if (ValueKind == RegistryValueKind.Unknown || ValueKind == RegistryValueKind.None)
            {
                if (o is string)
                    return RegistryValueKind.String;
                if (o is int)
                    return RegistryValueKind.DWord;
                return RegistryValueKind.String;
            }
            return ValueKind;

        }
    }
}
