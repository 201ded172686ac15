/*
 * Writes an object graph into the registry and removes it again, driven by attributes on the
 * object's public instance properties. Each serializer owns one open key: [RegistryValue]
 * properties become named values in it, and each [RegistryKey] property recurses with a child
 * serializer on the subkey Prefix\Name, so key nesting follows object nesting. Properties with
 * neither attribute, such as a spec's RootKey and ParentKeyName, are read but ignored.
 * DeleteObject closes the key at the end, after which the instance holds no key and Dispose does
 * nothing.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public class RegistrySerializer : IDisposable
    {
        private RegistryKey _subKey;
        private string _subKeyName;
        private RegistryKey _rootKey;

        public RegistrySerializer(RegistryKey rootKey, string subKeyName)
        {
            // CreateSubKey opens the key writable or creates it along with any missing
            // intermediate keys, so even the delete path creates keys that did not exist.
            _subKey = rootKey.CreateSubKey(subKeyName);
            _subKeyName = subKeyName;
            _rootKey = rootKey;
        }

        public RegistrySerializer(IRegistrySpec spec)
        {
            _rootKey = spec.RootKey;
            _subKeyName = spec.ParentKeyName;
            _subKey = _rootKey.CreateSubKey(_subKeyName);
        }

        public void PersistObject(object value)
        {
            var registryProperties = GetRegistryProperties(value);

            foreach (var propInfo in registryProperties)
            {
                WriteProperty(propInfo, value);
            }
        }

        public void DeleteObject(object value)
        {
            var registryProperties = GetRegistryProperties(value);
            foreach (var propInfo in registryProperties)
            {
                DeleteProperty(propInfo, value);
            }

            // The handle is released here so the parent can delete this key right afterwards; the
            // instance must not be used again after this point.
            _subKey.Dispose();
            _subKey = null;
        }

        private void DeleteRegistryTree(string deleteTree)
        {
            // Deletes the given key path from the innermost key outwards,
            // e.g. A\B\C deletes A\B\C, then A\B, then A.

            var elements = deleteTree.Split(new[] {'\\'}, StringSplitOptions.RemoveEmptyEntries);
            // Keys go innermost first because DeleteSubKey refuses a key that still has subkeys;
            // passing false makes a missing key not an error.
            for (var elementCounter = elements.Length; elementCounter > 0; elementCounter--)
            {
                var deleteKeyName = string.Join(@"\", elements.Take(elementCounter));
                _subKey.DeleteSubKey(deleteKeyName, false);
            }
        }

        private System.Collections.Generic.IEnumerable<PropertyInfo> GetRegistryProperties(object value)
        {
            return value.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        }

        private void DeleteProperty(PropertyInfo propInfo, object propertyOwner)
        {

            var registryKeyAttrib =
                propInfo.GetCustomAttributes(typeof(RegistryKeyAttribute), true).FirstOrDefault() as RegistryKeyAttribute;
            var currentValue = propInfo.GetValue(propertyOwner, new object[0]);

            if (registryKeyAttrib != null)
            {
                var name = registryKeyAttrib.GetName(propInfo);
                // For the propagation add-in this combines the
                // Create\Software\Microsoft\Office\Outlook\Addins prefix with
                // ZenreTixRibbon-Outlook into one path relative to this key.
                var storeName = SafeCombine(registryKeyAttrib.Prefix, name);


                // The child's values are deleted first, and its handle is closed by the using
                // block before the tree is removed.
                using (var serializer = new RegistrySerializer(_subKey, storeName))
                {
                    serializer.DeleteObject(currentValue);
                }

                if (registryKeyAttrib.Delete)
                {
                    DeleteRegistryTree(storeName);
                }
            }

            var registryValueAttrib =
                propInfo.GetCustomAttributes(typeof(RegistryValueAttribute), true).FirstOrDefault() as RegistryValueAttribute;
            if (registryValueAttrib != null)
            {
                _subKey.DeleteValue(registryValueAttrib.GetName(propInfo), false);
            }
        }

        private void WriteProperty(PropertyInfo propInfo, object propertyOwner)
        {
            var currentValue = propInfo.GetValue(propertyOwner, new object[0]);

            var registryKeyAttrib =
                propInfo.GetCustomAttributes(typeof(RegistryKeyAttribute), true).FirstOrDefault() as RegistryKeyAttribute;

            if (registryKeyAttrib != null)
            {
                var name = registryKeyAttrib.GetName(propInfo);

                var targetValue = currentValue;
                // A null nested object is skipped, so no subkey is created for it.
                if (targetValue != null)
                {
                    using (var serializer = new RegistrySerializer(_subKey, SafeCombine(registryKeyAttrib.Prefix, name)))
                    {
                        serializer.PersistObject(targetValue);
                    }
                }
            }

            var registryValueAttrib =
                propInfo.GetCustomAttributes(typeof(RegistryValueAttribute), true).FirstOrDefault() as RegistryValueAttribute;
            if (registryValueAttrib != null)
            {
                // Writing replaces any existing value of the same name.
                WriteValue(registryValueAttrib.GetName(propInfo), currentValue, registryValueAttrib.GetValueKind(currentValue));
            }
        }

        private void WriteValue(string registryName, object value, RegistryValueKind valueKind)
        {
            _subKey.SetValue(registryName, value, valueKind);
        }

        /// <summary>
        /// Null parts count as empty, so a missing Prefix yields just the name.
        /// </summary>
        private string SafeCombine(string arg1, string arg2)
        {
            arg1 = arg1 ?? "";
            arg2 = arg2 ?? "";
            // Registry paths take backslashes on every platform.
            return System.IO.Path.Combine(arg1, arg2).Replace(System.IO.Path.DirectorySeparatorChar, '\\');
        }

        public void Dispose()
        {
            if (_subKey != null)
            {
                _subKey.Dispose();
                _subKey = null;
            }
        }
    }
}
