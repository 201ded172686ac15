/*
 * Describes the system-wide registration for one registry view and one Outlook version: under the
 * root key, HKEY_LOCAL_MACHINE by default, the key Software\Microsoft\Office\<version>\User
 * Settings gets a ZenreTixRibbons subkey holding Count and the add-in data. Count is recomputed
 * whenever RootKey or OutlookVersion changes, so a single instance can be retargeted in a loop, as
 * OutlookRegistration does.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public class OutlookPropagationRegistrySpec : IRegistrySpec
    {
        public const string ParentKeyNameTemplate = @"Software\Microsoft\Office\{0}\User Settings";

        private OutlookPropagationVersion _version;
        private RegistryKey _rootKey;

        public OutlookPropagationRegistrySpec(OutlookAddin outlookAddin)
        {
            // OutlookPropagation is still null at this point, so UpdateCount does nothing and the
            // initializer below computes Count itself.
            RootKey = Registry.LocalMachine;
            OutlookPropagation = new OutlookPropagation
            {
                ZenreTixRibbonOutlook = outlookAddin,
                Count = PreviousCount + 1
            };
        }

        public OutlookPropagationVersion OutlookVersion
        {
            get => _version;
            set
            {
                _version = value;
                UpdateCount();
            }
        }

        public RegistryKey RootKey
        {
            get => _rootKey;
            set
            {
                _rootKey = value;
                UpdateCount();
            }
        }

        /// <summary>
        /// For Outlook2010 this gives "Software\Microsoft\Office\14.0\User Settings".
        /// </summary>
        public string ParentKeyName => string.Format(ParentKeyNameTemplate, VersionString);

        private void UpdateCount()
        {
            if (OutlookPropagation != null)
            {
                OutlookPropagation.Count = PreviousCount + 1;
            }
        }

        private string VersionString =>
            new Dictionary<OutlookPropagationVersion, string>
            {
                {OutlookPropagationVersion.Outlook2007, "12.0"},
                {OutlookPropagationVersion.Outlook2010, "14.0"},
                {OutlookPropagationVersion.Outlook2013, "15.0"}
            }[OutlookVersion];

        /// <summary>
        /// Reads the existing Count under ParentKeyName\ZenreTixRibbons; a missing key or value, a
        /// non-int value, or any exception (including a version absent from the map) gives 2. A
        /// fresh install therefore writes 3, and an existing Count of 5 becomes 6.
        /// </summary>
        private int PreviousCount
        {
            get
            {
                var defaultValue = 2;
                try
                {
                    var sourceKey = RootKey.OpenSubKey(ParentKeyName + @"\ZenreTixRibbons");
                    if (sourceKey != null)
                    {
                        var value = sourceKey.GetValue("Count");
                        if (value != null)
                            return (int) value;
                    }
                }
                catch (Exception)
                {
                }

                return defaultValue;
            }
        }

        [RegistryKey(Delete = true, Name = "ZenreTixRibbons")]
        public OutlookPropagation OutlookPropagation { get; set; }
    }
}
