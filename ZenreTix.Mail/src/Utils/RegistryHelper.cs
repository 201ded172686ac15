/*
 * Reads a typed registry value, preferring the current user's hive over the machine hive. It falls
 * back to a default when neither hive has the value.
 */
using Microsoft.Win32;

namespace ZenreTix.Mail.Utils
{
    static class RegistryHelper
    {
        public static T GetValue<T>(string key)
        {
            // An empty value name reads the key's default value.
            return GetValue<T>(key, "");
        }

        public static T GetValue<T>(string key, string value)
        {
            return GetValue<T>(key, value, default(T));
        }

        public static T GetValue<T>(string key, string value, T defaultValue)
        {
            T result = defaultValue;

            object registryValue = null;

            // Start with HKCU since that takes priority over HKLM.
            RegistryKey entryKey = Registry.CurrentUser.OpenSubKey(key);
            if (entryKey != null)
            {
                registryValue = entryKey.GetValue(value);
                entryKey.Close();
            }

            // If not found in HKCU, check HKLM.
            if (registryValue == null)
            {
                entryKey = Registry.LocalMachine.OpenSubKey(key);
                if (entryKey != null)
                {
                    registryValue = entryKey.GetValue(value);
                    entryKey.Close();
                }
            }

            // The cast is a plain unboxing cast. A DWORD comes back as int, so asking for long
            // throws InvalidCastException, and a string value needs T to be string.
            if (registryValue != null)
            {
                // Cast the value found in the registry to the requested type.
                result = (T)registryValue;
            }

            return result;
        }
    }
}
