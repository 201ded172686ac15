/*
 * Tracks which folders act as sent-items folders, keyed by EntryID. The set is stored as a
 * comma-separated list in local preferences, and SentItemsRegistered is raised for each folder
 * registered or published. When the set is empty, the next query registers the default Sent Mail
 * folder, which also saves preferences and raises the event.
 */
using Microsoft.Office.Interop.Outlook;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.Mail;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreTix.Ribbon.Outlook {
  public class SentItemsFolderHandler {
    public event SentItemsRegisteredHandler SentItemsRegistered; // notifies others when a new folder is registered

    Application _outlook;
    Dictionary<string, MAPIFolder> _registeredFolders;

    /// <summary>
    /// Loads currently registered sentitems folders from the preferences.
    /// </summary>
    public SentItemsFolderHandler(Application outlook) {
      _outlook = outlook;
      _registeredFolders = new Dictionary<string, MAPIFolder>();

      LoadFromPreferences();
    }

    /// <summary>
    /// May first register the default Sent Mail folder if nothing is registered yet.
    /// </summary>
    public bool IsRegistered(MAPIFolder folder) {
      EnsureHasEntries();
      return _registeredFolders.ContainsKey(folder.EntryID);
    }

    /// Registers a sentitems folder with this session.
    public void RegisterSentItemsFolder(MAPIFolder folder) {
      if (!IsRegistered(folder))
        RegisterSentItemsFolder_Impl(folder);
    }

    // Enumerate registered sentitems folders and notifies event handlers.
    public void Publish() {
      EnsureHasEntries();

      foreach (var folder in _registeredFolders.Values) {
        PublishEvent(folder);
      }
    }

    #region Private Implementation

    /// <summary>
    /// Adds or replaces the entry without checking whether it is already registered. It then raises
    /// the event and saves the full list.
    /// </summary>
    public void RegisterSentItemsFolder_Impl(MAPIFolder folder) {
      _registeredFolders[folder.EntryID] = folder;
      PublishEvent(folder);
      SaveToPreferences();
    }

    private void PublishEvent(MAPIFolder folder) {
      if (SentItemsRegistered != null)
        SentItemsRegistered(folder);
    }

    private void LoadFromPreferences() {
      // Duplicate ids are removed before lookup. Ids that fail to resolve are logged and skipped.
      var entryIds = (LocalPreferences.Instance.SentMailFolders ?? "").Split(',').Distinct();
      var entryIdList = new List<MAPIFolder>();
      foreach (var id in entryIds) {
        try {
          var folder = _outlook.Session.GetFolderFromID(id);
          entryIdList.Add(folder);
        }
        catch (Exception e) {
          Log.TraceError("Error lookup up sentitems folder with entryId: " + id, e);
        }
      }

      // Replaces the empty dictionary created in the constructor.
      _registeredFolders = entryIdList.ToDictionary(mf => mf.EntryID);
    }

    private void SaveToPreferences() {
      var nameList = string.Join(",", _registeredFolders.Keys.ToArray());

      LocalPreferences.Instance.SentMailFolders = nameList;
      LocalPreferences.Instance.Save();
    }

    private void EnsureHasEntries() {
      // Errors while getting the default folder are swallowed, which leaves the set empty so the
      // next call tries again.
      if (_registeredFolders.Count == 0) {
        try {
          var sentItems = _outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
          RegisterSentItemsFolder_Impl(sentItems);
        }
        catch (Exception) {
        }
      }
    }
    #endregion
  }

  /// Dictionary with a default value, similar to DefaultDict in python.
  public class DefaultValueDictionary<TKey, TValue>
        : Dictionary<TKey, TValue> {

    protected TValue _defaultValue;

    public DefaultValueDictionary()
        : this(default(TValue)) {
    }

    public DefaultValueDictionary(TValue defaultValue) {
      _defaultValue = defaultValue;
    }

    /// <summary>
    /// Hides the base indexer, so it applies only through a reference typed as
    /// DefaultValueDictionary. Reading a missing key stores the default and returns it; a null key
    /// returns the default without storing it; writing a null key throws ArgumentNullException.
    /// With a reference-type default, every key filled this way shares that one instance.
    /// </summary>
    public new TValue this[TKey key] {
      get {
        if (key == null)
          return _defaultValue;

        if (!ContainsKey(key))
          base[key] = _defaultValue;

        return base[key];
      }
      set {
        if (key == null)
          throw new ArgumentNullException("key");
        base[key] = value;
      }
    }
  }
}
