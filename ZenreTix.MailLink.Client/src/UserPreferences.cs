/*
 * Keeps a cache of string preference values loaded from the service on first access and exposes
 * typed properties over it. Getters parse their key's string and fall back to false or 0, while
 * setters write an invariant-culture string into the cache only. Nothing reaches the service until
 * Save, which sends the whole cache and then replaces it with the list the service returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// The user's preferences kept on the CRM server (keys of <see cref="PreferenceKeys"/>), read through
    /// GetUserPreferences when first asked for and written back through SetUserPreferences on <see cref="Save"/>.
    /// </summary>
    public class UserPreferences
    {
        private readonly IMailLinkService5 _service;
        /// <summary>
        /// Null until Values is first read; after that it holds the service's preferences plus any
        /// local changes not yet saved.
        /// </summary>
        private Dictionary<string, string> _values;

        public UserPreferences(IMailLinkService5 service)
        {
            _service = service;
        }

        private Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    var values = new Dictionary<string, string>();
                    // A null list from the service counts as empty, so every getter then returns
                    // its default.
                    foreach (var value in _service.GetUserPreferences() ?? new List<PreferenceValue>())
                    {
                        // Entries with a null or empty key are dropped, and for a repeated key the
                        // later entry wins.
                        if (!string.IsNullOrEmpty(value.Key))
                            values[value.Key] = value.Value;
                    }
                    // Assigned only after the loop, so if the service call throws, the cache stays
                    // null and the next read tries again.
                    _values = values;
                }
                return _values;
            }
        }

        private bool GetBool(string key)
        {
            string value;
            bool result;
            // A missing key, or a value bool.TryParse rejects, gives false; for example "TRUE"
            // gives true but "yes" gives false.
            return Values.TryGetValue(key, out value) && bool.TryParse(value, out result) && result;
        }

        private int GetInt(string key)
        {
            string value;
            int result;
            // A missing or unparsable value gives 0, so "-5" gives -5 but "1,024" gives 0.
            return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        private void Set(string key, object value)
        {
            // Reading Values loads the server list first, so a later Save still sends every other
            // key. Writes "True"/"False" for booleans and plain digits for ints, which GetBool and
            // GetInt read back.
            Values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public bool ArchiveMailSentFromZenreTix { get { return GetBool(PreferenceKeys.ArchiveMailSentFromZenreTix); } set { Set(PreferenceKeys.ArchiveMailSentFromZenreTix, value); } }
        public bool ArchiveMailToAssociates { get { return GetBool(PreferenceKeys.ArchiveMailToAssociates); } set { Set(PreferenceKeys.ArchiveMailToAssociates, value); } }
        public bool ArchiveRepliesFromZenreTix { get { return GetBool(PreferenceKeys.ArchiveRepliesFromZenreTix); } set { Set(PreferenceKeys.ArchiveRepliesFromZenreTix, value); } }
        public bool ArchiveMailSentFromMailClient { get { return GetBool(PreferenceKeys.ArchiveMailSentFromMailClient); } set { Set(PreferenceKeys.ArchiveMailSentFromMailClient, value); } }
        public bool ArchiveForwardsFromZenreTix { get { return GetBool(PreferenceKeys.ArchiveForwardsFromZenreTix); } set { Set(PreferenceKeys.ArchiveForwardsFromZenreTix, value); } }
        public bool ArchiveAppointmentsFromZenreTix { get { return GetBool(PreferenceKeys.ArchiveAppointmentsFromZenreTix); } set { Set(PreferenceKeys.ArchiveAppointmentsFromZenreTix, value); } }
        public bool ArchiveDocumentsFromZenreTix { get { return GetBool(PreferenceKeys.ArchiveDocumentsFromZenreTix); } set { Set(PreferenceKeys.ArchiveDocumentsFromZenreTix, value); } }
        public bool CreateUpdateAppointmentsInSO { get { return GetBool(PreferenceKeys.CreateUpdateAppointmentsInSO); } set { Set(PreferenceKeys.CreateUpdateAppointmentsInSO, value); } }
        public bool ShowAllTemplates { get { return GetBool(PreferenceKeys.ShowAllTemplates); } set { Set(PreferenceKeys.ShowAllTemplates, value); } }
        public bool DeleteAfterArchive { get { return GetBool(PreferenceKeys.DeleteAfterArchive); } set { Set(PreferenceKeys.DeleteAfterArchive, value); } }
        public bool CloseAfterArchive { get { return GetBool(PreferenceKeys.CloseAfterArchive); } set { Set(PreferenceKeys.CloseAfterArchive, value); } }
        public bool UseSoMailBody { get { return GetBool(PreferenceKeys.UseSoMailBody); } set { Set(PreferenceKeys.UseSoMailBody, value); } }
        public bool WarnAboutLargeAttachments { get { return GetBool(PreferenceKeys.WarnAboutLargeAttachments); } set { Set(PreferenceKeys.WarnAboutLargeAttachments, value); } }
        public int DefaultIncomingEmailTypeID { get { return GetInt(PreferenceKeys.DefaultIncomingEmailTypeID); } set { Set(PreferenceKeys.DefaultIncomingEmailTypeID, value); } }
        public int DefaultOutgoingEmailTypeID { get { return GetInt(PreferenceKeys.DefaultOutgoingEmailTypeID); } set { Set(PreferenceKeys.DefaultOutgoingEmailTypeID, value); } }
        public int LargeAttachmentWarningTreshold { get { return GetInt(PreferenceKeys.LargeAttachmentWarningTreshold); } set { Set(PreferenceKeys.LargeAttachmentWarningTreshold, value); } }
        public bool IsUsingSynchronizer { get { return GetBool(PreferenceKeys.IsUsingSynchronizer); } }
        /// <summary>
        /// A stored true for SundayFirstDay gives Sunday, and anything else gives Monday.
        /// </summary>
        public DayOfWeek FirstDayOfWeek { get { return GetBool(PreferenceKeys.SundayFirstDay) ? DayOfWeek.Sunday : DayOfWeek.Monday; } }

        public void Save()
        {
            // Sends every cached entry, including read-only keys such as IsUsingSynchronizer,
            // unchanged.
            var saved = _service.SetUserPreferences(Values.Select(v => new PreferenceValue { Key = v.Key, Value = v.Value }).ToList());
            if (saved != null)
            {
                // Filters the reply like the first load, so values the service changed or dropped
                // show up in later reads; a null reply leaves the cache as it was.
                _values = saved.Where(v => !string.IsNullOrEmpty(v.Key)).GroupBy(v => v.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            }
        }
    }
}
