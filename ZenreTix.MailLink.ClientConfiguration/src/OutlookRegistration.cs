/*
 * Registers or unregisters the Outlook add-in, either for the current user or in the machine-wide
 * propagation keys. Each path builds a registry spec and hands it to a short-lived
 * RegistrySerializer, whose constructor opens or creates the spec's parent key, then persists or
 * deletes the spec. The system-wide paths reuse one OutlookPropagationRegistrySpec, retargeting it
 * to each registry view and each of three Outlook versions before every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ZenreTix.MailLink.ClientConfiguration
{
    internal static class OutlookRegistration
    {
        public static void Register()
        {
            var registrySpec = new OutlookRegistrySpec(GetInstalledLocation());
            using (var registry = new RegistrySerializer(registrySpec))
            {
                registry.PersistObject(registrySpec);
            }
        }

        public static void RegisterSystemWide()
        {
            ForEachRegisterPropagation((registrySpec) =>
            {
                using (var registry = new RegistrySerializer(registrySpec))
                {
                    registry.PersistObject(registrySpec);
                }
            });
        }

        internal static void ForEachRegisterPropagation(Action<OutlookPropagationRegistrySpec> action)
        {
            var outlookAddin = new OutlookAddin(GetInstalledLocation());
            var rootKeys = GetHives(RegistryHive.LocalMachine);

            var registrySpec = new OutlookPropagationRegistrySpec(outlookAddin);
            // A 64-bit process visits the 64-bit view and then the 32-bit view, giving six passes;
            // a 32-bit process opens only the 32-bit view, giving three.
            foreach (var rootKey in rootKeys)
            {
                registrySpec.RootKey = rootKey;
                foreach (var version in new[]
                {
                    OutlookPropagationVersion.Outlook2007,
                    OutlookPropagationVersion.Outlook2010,
                    OutlookPropagationVersion.Outlook2013
                })
                {
                    // Setting the version recomputes ParentKeyName and Count, so the action sees a
                    // spec for exactly this view and version.
                    registrySpec.OutlookVersion = version;
                    action(registrySpec);
                }
            }
        }

        internal static void UnregisterSystemWide()
        {
            ForEachRegisterPropagation((registrySpec) =>
            {
                using (var registry = new RegistrySerializer(registrySpec))
                {
                    registry.DeleteObject(registrySpec);
                }
            });
        }

        internal static void Unregister()
        {
            var registrySpec = new OutlookRegistrySpec(GetInstalledLocation());
            using (var registry = new RegistrySerializer(registrySpec))
            {
                registry.DeleteObject(registrySpec);
            }
        }

        private static IEnumerable<RegistryKey> GetHives(RegistryHive hive)
        {
            if (Environment.Is64BitProcess)
                yield return RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
            yield return RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
        }

        /// <summary>
        /// Takes the directory of the assembly's CodeBase; if that string parses as a file URI its
        /// local path is returned, otherwise, or when Uri throws, the directory string is returned
        /// unchanged.
        /// </summary>
        private static string GetInstalledLocation()
        {
            var codeBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);

            try
            {
                var uri = new Uri(codeBase);
                if (uri.IsFile)
                    return uri.LocalPath;
            }
            catch
            {
            }

            return codeBase;
        }
    }
}
