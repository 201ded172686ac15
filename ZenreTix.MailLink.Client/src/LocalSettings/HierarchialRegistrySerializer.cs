using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using ZenreTix.Mail;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client.LocalSettings
{
    /// <summary>
    /// Recursive serializer for registry entries. Will descend 
    /// into structures.
    /// </summary>
    public class HierarchialRegistrySerializer
    {
        private string _keyName;
        private string _keyPrefix;
        /// <summary>
        /// A key must be provided for the root. Sub-objects' key is a string 
        /// concatenation of this root with its own path. 
        /// </summary>
        /// <param name="KeyName">Key to the root node. Must be writable.</param>
        public HierarchialRegistrySerializer(string KeyName)
        {
            _keyName = KeyName;
            _keyPrefix = string.Empty;
        }
        public HierarchialRegistrySerializer(string KeyName, string KeyPrefix)
        {
            _keyName = KeyName;
            _keyPrefix = KeyPrefix;
        }

        /// <summary>
        /// Old settings might lack key names, and the Open... methods can't create
        /// these. Must create intermediate objects to ensure key path exists before 
        /// reading from registry.
        /// </summary>
        protected void EnsureKeyPathComponents()
        {
            var components = _keyName.Split(new[] { '\\' });
            var key = Registry.CurrentUser;

            foreach (var comp in components)
            {
                var subKey = key.OpenSubKey(comp, writable: true);
                if (subKey == null) subKey = key.CreateSubKey(comp);

                key.Close();
                key = subKey;
            }

            key.Close();
        }
        /// <summary>
        /// HKCU are we.
        /// </summary>
        /// <param name="writable">Operation requires write permissions?</param>
        /// <returns>Key to root registry node, or null if not exists or
        /// insufficient permissions.</returns>
        protected RegistryKey GetRegistryKey(bool writable)
        {
            return Registry.CurrentUser.OpenSubKey(_keyName, writable);
        }

        /// <summary>
        /// If get or set is missing, ignore property, as it is a computed type. 
        /// Honor the NonSerializedAttribute in the CLR.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        protected bool GetIgnorable(PropertyInfo property)
        {
            bool inherit = false;

            if (!property.CanRead || !property.CanWrite)
                return true;
            if (property.GetCustomAttributes(typeof(NonSerializedAttribute), inherit).Length > 0)
                return true;

            return false;
        }

        /// <summary>
        /// If property does not have a DefaultValueAttribute, returns null.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        protected object GetDefaultValue(PropertyInfo property)
        {
            var inherit = false;

            var attrs = property.GetCustomAttributes(typeof(DefaultValueAttribute), inherit);

            return attrs.Length > 0
                ? ((DefaultValueAttribute)attrs[0]).Value
                : null
                ;
        }

        /// <summary>
        /// If property does not have a recursion path, null is returned
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        protected string GetRecursionPath(PropertyInfo property)
        {
            var inherit = false;

            var attrs = property.GetCustomAttributes(typeof(RecurseAttribute), inherit);

            return attrs.Length > 0
                ? ((RecurseAttribute)attrs[0]).Path
                : null
                ;
        }

        protected bool GetRecurseWithSubkey(PropertyInfo property)
        {
            var inherit = false;

            var attrs = property.GetCustomAttributes(typeof(RecurseWithSubkeyAttribute), inherit);

            return attrs.Length > 0 && ((RecurseWithSubkeyAttribute)attrs[0]).Enabled;
        }

        protected string GetRegistryPrefix(PropertyInfo property)
        {
            try
            {
                var customAttributes = property.GetCustomAttributes(typeof(RegistryValuePrefixAttribute), false);

                if (customAttributes.Length > 0)
                    return ((RegistryValuePrefixAttribute)customAttributes[0]).Prefix;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// If PropertyInfo is decorated with a recursion path, create a sub serializer
        /// for the path, relative HKCU. A property may instead be stored in a subkey
        /// of its own name, or with a value name prefix below the _keyname.
        /// Otherwise, return null. 
        /// </summary>
        /// <param name="property">Type to inspect.</param>
        /// <returns>Sub serializer, or null.</returns>
        protected HierarchialRegistrySerializer GetSubStore(PropertyInfo property)
        {
            var path = GetRecursionPath(property);

            if (!string.IsNullOrEmpty(path))
            {
                return new HierarchialRegistrySerializer(path);
            }
            else if (GetRecurseWithSubkey(property))
            {
                return new HierarchialRegistrySerializer(_keyName + @"\" + property.Name);
            }
            else
            {
                var suffix = GetRegistryPrefix(property);

                if (!string.IsNullOrEmpty(suffix))
                {
                    var prefix = _keyPrefix + suffix;
                    return new HierarchialRegistrySerializer(_keyName, prefix);
                }
            }

            return null;
        }

        /// <summary>
        /// Read all supported properties of an object from registry.
        /// </summary>
        /// <typeparam name="T">Type of target object</typeparam>
        public void WriteObject<T>(T target)
        {
            EnsureKeyPathComponents();

            var writable = false;
            var key = GetRegistryKey(writable);

            var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var property in props)
            {
                if (GetIgnorable(property)) continue;

                var type = property.PropertyType;

                if (type == typeof(string) || type == typeof(bool) || type == typeof(double) || type == typeof(int) || type == typeof(DateTime))
                {
                    var name = property.Name;
                    var defaultValue = GetDefaultValue(property);
                    try
                    {
                        var path = _keyPrefix + name;
                        var value = key.GetValue(path, defaultValue);

                        if (type == typeof(bool))
                        {
                            value = value != null && bool.Parse(value.ToString());
                        }
                        else if (type == typeof(double))
                        {
                            double d;
                            value = double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : double.Parse(value.ToString());
                        }
                        else if (type == typeof(DateTime))
                        {
                            value = DateTime.Parse(value.ToString());
                        }

                        property.SetValue(target, value, null);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    var method = typeof(HierarchialRegistrySerializer)
                            .GetMethod("GetObject", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod)
                            .MakeGenericMethod(property.PropertyType);

                    var subStore = GetSubStore(property);

                    if (subStore != null)
                    {
                        var value = method.Invoke(subStore, null);

                        property.SetValue(target, value, null);
                    }
                }
            }

            key.Close();
        }

        /// <summary>
        /// Create a new T where its fields are those that can be read from the registry
        /// below this object. A type must have a parameterless constructor.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <returns>The instance.</returns>
        public T GetObject<T>() where T : new()
        {
            var result = new T();

            WriteObject<T>(result);

            return result;
        }

        /// <summary>
        /// Write all fields of an object to the registry.
        /// </summary>
        /// <typeparam name="T">
        /// Type of the object to write.
        /// </typeparam>
        /// <param name="item">
        /// Instance to write.
        /// </param>
        public void SetObject<T>(T item)
        {
            EnsureKeyPathComponents();

            var writable = true;
            var key = GetRegistryKey(writable);

            var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var property in props)
            {
                if (GetIgnorable(property)) continue;

                var type = property.PropertyType;

                if (type == typeof(string) || type == typeof(bool) || type == typeof(int) || type == typeof(double) || type == typeof(DateTime))
                {
                    var name = property.Name;
                    var value = property.GetValue(item, null);

                    if (type == typeof(bool)) value = value.ToString();
                    else if (type == typeof(double)) value = value.ToString();
                    else if (type == typeof(string)) value = value == null ? "" : value;
                    else if (type == typeof(DateTime)) value = value.ToString();

                    var valueKind = type == typeof(int) ? RegistryValueKind.DWord : RegistryValueKind.String;
                    var path = _keyPrefix + name;

                    key.SetValue(path, value, valueKind);
                }
                else
                {
                    var value = property.GetValue(item, null);

                    var method = typeof(HierarchialRegistrySerializer)
                            .GetMethod("SetObject", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod)
                            .MakeGenericMethod(property.PropertyType);

                    var subStore = GetSubStore(property);

                    if (subStore != null)
                    {
                        method.Invoke(subStore, new object[] { value });
                    }
                }
            }

            key.Close();
        }

        /// <summary>
        /// When you don't have a serializer instance
        /// </summary>
        /// <typeparam name="T">Type to read</typeparam>
        /// <param name="regKey">Full registry key, like "software\zenretix\maillink"</param>
        /// <param name="item"></param>
        public static void WriteObject<T>(string regKey, T item)
        {
            new HierarchialRegistrySerializer(regKey).WriteObject(item);
        }
        /// <summary>
        /// When you don't have a serializer instance
        /// </summary>
        /// <typeparam name="T">Type to read</typeparam>
        /// <param name="regKey">Full registry key, like "software\zenretix\maillink"</param>
        /// <returns></returns>
        public static T GetObject<T>(string regKey) where T : new()
        {
            return new HierarchialRegistrySerializer(regKey).GetObject<T>();
        }

        /// <summary>
        /// When you don't have a serializer instance
        /// </summary>
        /// <typeparam name="T">Type to write</typeparam>
        /// <param name="regKey">Full registry key, like "software\zenretix\maillink"</param>
        /// <param name="item"></param>
        public static void SetObject<T>(string regKey, T item)
        {
            new HierarchialRegistrySerializer(regKey).SetObject(item);
        }
    }

    public class DefaultValueAttribute : Attribute
    {
        public object Value { get; set; }

        public DefaultValueAttribute() { }
        public DefaultValueAttribute(object Value)
        {
            this.Value = Value;
        }
    }

    public class RecurseWithSubkeyAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public RecurseWithSubkeyAttribute()
        {
            Enabled = true;
        }

        public RecurseWithSubkeyAttribute(bool Enabled)
        {
            this.Enabled = Enabled;
        }

    }

    /// <summary>
    /// A field with a RecurseAttribute changes the key used to store object(s)
    /// within that object.
    /// </summary>
    public class RecurseAttribute : Attribute
    {
        public string Path { get; set; }

        public RecurseAttribute() { }
        public RecurseAttribute(string Path)
        {
            this.Path = Path;
        }
    }

    public class RegistryValuePrefixAttribute : Attribute
    {
        public string Prefix { get; set; }

        public RegistryValuePrefixAttribute() { }
        public RegistryValuePrefixAttribute(string Prefix)
        {
            this.Prefix = Prefix;
        }
    }


    #region Example usage sets of objects

    /// <summary>
    /// Used to store text/matchinfo drop down lists. There is no way to 
    /// store a type to a registry value right now, so strings are needed.
    /// </summary>
    public class IdValuePair
    {
        [DefaultValue("-1")]
        public string Id { get; set; }

        [DefaultValue((null))]
        public string Value { get; set; }

        public static Match ToMatch(IdValuePair ivp)
        {
            if (ivp != null)
            {
                bool isEmptySelection = ivp.Id == "-1" && ivp.Value == ResourceStrings.SR_ALL_ITEM;
                if (isEmptySelection || ivp.Id != "-1")
                {
                    return new Match() { Id = ivp.Id, DisplayValue = ivp.Value, Text = ivp.Value };
                }
            }

            return null;
        }
        public static IdValuePair FromMatch(Match match)
        {
            return match != null
                ? new IdValuePair { Id = match.Id, Value = match.DisplayValue }
                : new IdValuePair { Id = "-1", Value = string.Empty }
                ;
        }

    }

    public class LocalPreferences
    {
        static LocalPreferences _instance;
        const string registryBase = @"Software\ZenreTix\MailLink\";

        public static LocalPreferences Instance
        {
            get
            {
                _instance = _instance ?? new LocalPreferences();

                return _instance;
            }
        }

        private LocalPreferences() { LoadFromRegistry(); }

        public void LoadFromRegistry()
        {
            HierarchialRegistrySerializer.WriteObject(registryBase, this);
        }

        public void Save()
        {
            HierarchialRegistrySerializer.SetObject(registryBase, this);
        }

        [RecurseWithSubkey]
        public AddAttachmentSettings AddAttachments { get; set; }
        [RecurseWithSubkey]
        public AttachmentSelectionSettings AttachmentSelection { get; set; }
        [RecurseWithSubkey]
        public AddRecipientsSettings AddRecipients { get; set; }
        [RecurseWithSubkey]
        public ArchiveAsDocumentSettings ArchiveAsDocument { get; set; }
        [RecurseWithSubkey]
        public ArchiveAsTaskSettings ArchiveAsTask { get; set; }
        [RecurseWithSubkey]
        public ArchiveAsRequestSettings ArchiveAsRequest { get; set; }
        [RecurseWithSubkey]
        public CreateOrUpdateContactSettings CreateOrUpdateContacts { get; set; }
        [RecurseWithSubkey]
        public CreateCompanySettings CreateCompany { get; set; }
        [RecurseWithSubkey]
        public MultipleEmailAddressesSettings MultipleEmailAddresses { get; set; }
        [RecurseWithSubkey]
        public LoginSettings Login { get; set; }
        [RecurseWithSubkey]
        public SettingsSettings Settings { get; set; }
        [RecurseWithSubkey]
        public NewDocumentSettings NewDocument { get; set; }
        [RecurseWithSubkey]
        public MaillinkUpdateSettings MailLinkUpdate { get; set; }
        [RecurseWithSubkey]
        public AddEmailSuggestionsSettings AddEmailSuggestions { get; set; }
        [RecurseWithSubkey]
        public CreateOrUpdatePersonAndOrCompanySettings CreateOrUpdatePersonAndOrCompany { get; set; }

        /// <summary>
        /// Last time the server was updated with the current preferences values. 
        /// </summary>
        public DateTime LastRegisteredPreferenceUpdate { get; set; }

        [DefaultValue("")]
        public string SentMailFolders { get; set; }

        [DefaultValue("")]
        public string LastNotifiedServerUpdate { get; set; }

        [DefaultValue("")]
        public string LastNotifiedServerUpdateUrl { get; set; }

        /// <summary>
        /// Do not translate!
        /// </summary>
        [DefaultValue("")]
        public string LanguageOverride { get; set; }

        [DefaultValue(0)]
        public int OutlookBitnessOverride { get; set; }

        [DefaultValue(256)]
        public int BufferSize { get; set; }

        [DefaultValue(false)]
        public bool ExportEnabled { get; set; }

        public bool ExperimentalFixEmailButtonEnabled { get; set; }

        public bool ExperimentalFixEmailAutomatically { get; set; }

        [DefaultValue(@"%USERPROFILE%")]
        public string ExportLastPath { get; set; }

        [DefaultValue(false)]
        public bool EnableGarbageFinalizers { get; set; }

        [DefaultValue(false)]
        public bool DisableDuplicateCheckInInbox { get; set; }

        [DefaultValue(200)]
        public int MailWindowTimeout { get; set; }

        [DefaultValue(true)]
        public bool DisableComReleaseForTaskProcesses { get; set; }

        [DefaultValue(false)]
        public bool EnableSoMailparserInExternalProcess { get; set; }

        [DefaultValue(false)]
        public bool AttachDocumentInline2013Enabled { get; set; }

        [DefaultValue(true)]
        public bool ProxyUsesDefaultCredentials { get; set; }

        [DefaultValue(true)]
        public bool DisableHttpExpect100Header { get; set; }

        [DefaultValue(false)]
        public bool DisableTls10 { get; set; }

        [DefaultValue("")]
        public string ProxyCredentialType { get; set; }

        [DefaultValue(null)]
        public string ProxyUrl { get; set; }

        [DefaultValue(false)]
        public bool HasDismissedProgrammaticAccessWarning { get; set; }

        /// <summary>
        /// If the user chooses to enable experimental features, then 
        /// this is set.
        /// </summary>
        [DefaultValue(false)]
        public bool ExperimentalFeaturesEnabled { get; set; }

        public string ExperimentalArchiveStrategy { get; internal set; }

        public bool ExperimentalAutoArchiveEmails { get; internal set; }

        public bool ImportMeetingEnabled { get; set; }

        public bool EnableContexualSaleAndProjectHints { get; set; }

        public bool ExperimentalEnableCOMEmailImport { get; set; }
    }

    public class LoginSettings : WindowPropertiesPersistenceSettingsBase<LoginViewModel, LoginWindow>
    {
    }

    public class MaillinkUpdateSettings : WindowPropertiesPersistenceSettingsBase<MaillinkUpdateViewModel, MaillinkUpdateWindow>
    {
    }

    public class MultipleEmailAddressesSettings : WindowPropertiesPersistenceSettingsBase<MultipleEmailAddressesViewModel, MultipleEmailAddressesWindow>
    {
    }

    public class NewDocumentSettings : WindowPropertiesPersistenceSettingsBase<NewDocumentViewModel, NewDocumentWindow>
    {
    }

    public class SettingsSettings : WindowPropertiesPersistenceSettingsBase<SettingsViewModel, SettingsWindow>
    {
    }

    #endregion
}
