/*
 * Holds a user's connection settings, client choice, credentials and session tickets, and keeps
 * them in a default.site file under a per-user application data folder. Save serializes the
 * DataMember members with DataContractSerializer, encrypts the XML with TripleDES under a key
 * derived from the current user's identity, and writes it as Base64 text. Load reads it back
 * inside the per-path lock from FileLockProvider, retries on I/O errors, deletes a file that
 * yields no object, and rewrites a file it could read only as plain XML. The ServiceUrl and
 * SiteUrl setters each recompute the other, so the two stay in step.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Xml;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client.Authentication
{
    /// <remarks>
    /// When this SiteInfo object is serialized into the default.site file it gets stored with basic encryption (slight obfuscation of the contents).
    /// </remarks>
    [DataContract]
    public class SiteInfo
    {
        private string _serviceUrl;
        private string _siteUrl;

        /// <summary>
        /// Changes where the SiteInfo is written (default and load).
        /// </summary>
        public static string SiteDirectoryOverride { get; set; }

        /// <summary>
        /// Returns SiteDirectoryOverride as given when it holds non-blank text, and does not create
        /// that folder. Otherwise it creates the two nested folders under ApplicationData as needed
        /// and returns the inner one, so in the default case the folder exists before a file is
        /// opened in it.
        /// </summary>
        public static string GetSiteDirectory()
        {
            if (!string.IsNullOrWhiteSpace(SiteDirectoryOverride))
            { return SiteDirectoryOverride; }

            var siteDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenreTix");
            CreateDirectoryIfNeeded(siteDir);
            
            var mailLinkDir = System.IO.Path.Combine(siteDir, "MailLink");
            CreateDirectoryIfNeeded(mailLinkDir);
            return mailLinkDir;
        }

        private static void CreateDirectoryIfNeeded(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Returns null in three cases: no file exists; the file yields no object, and the file is
        /// then deleted; or an error other than IOException occurs, which is logged. An IOException
        /// is retried after 500 ms. retryCount starts at 5 and drops by one per failure, so the
        /// sixth consecutive IOException is rethrown.
        /// </summary>
        public static SiteInfo Load()
        {
            bool retry;
            int retryCount = 5;
            do
            {
                retry = false;
                try
                {
                    string fileName = GetFileName();
                    if (!File.Exists(fileName))
                        return null;

                    SiteInfo site;
                    bool bLoadedUncrypted;
                    lock (FileLockProvider.GetFor(fileName))
                    {
                        using (var fileStrm = new FileStream(fileName, FileMode.Open))
                        {
                            site = LoadFromStream(fileStrm, out bLoadedUncrypted);
                        }
                        if (site == null)
                        {
                            // Could not deserialize to SiteInfo, so remove file and return null.
                            File.Delete(fileName);
                            // Because retry is still false, continue jumps to the while test and
                            // leaves the loop. It also skips the retryCount decrement.
                            continue;
                        }
                        // A file read as plain XML is rewritten in encrypted form through Save
                        // while the lock is still held. Save takes the same lock object again,
                        // which a Monitor lock allows on the same thread.
                        if (bLoadedUncrypted)
                        {
                            site.Save(); // overwrite the unsafe data from the file
                        }
                    }
                    // IsConfigured is not a data member, so a loaded object would otherwise keep
                    // the default false.
                    site.IsConfigured = true;
                    return site;
                }
                catch (IOException)
                {
                    if (retryCount == 0)
                        throw;

                    // Wait a bit if the file is locked
                    System.Threading.Thread.Sleep(500);
                    retry = true;
                }
                catch (Exception e)
                {
                    Log.TraceError("Error loading default.site", e);
                }
                retryCount--;
            } while (retry);
            return null;
        }


        /// <summary>
        /// DataContractSerializer does not run this constructor. Objects from Load therefore skip
        /// Zap and the RememberMe default, and get only the stored members.
        /// </summary>
        public SiteInfo()
        {
            Zap();
            RememberMe = true;
        }

        public SiteInfo(string url)
            : this()
        {
            ServiceUrl = url;
            IsConfigured = true;
        }

        public SiteInfo(string url, string companyName)
            : this(url)
        {
            if (!string.IsNullOrEmpty(companyName))
            {
                _name = companyName;
            }
        }

        /// <summary>
        /// Resets tickets, session ids, both URLs, client type and paths. Usernames, passwords,
        /// RefreshToken, RememberMe, LastUsedIniPath and Name are kept. Setting ServiceUrl to the
        /// empty string leaves both URL fields null.
        /// </summary>
        public void Zap()
        {
            Ticket = String.Empty;
            CSTicketSession = String.Empty;
            CSCustomerSession = String.Empty;
            ServiceUrl = String.Empty;
            UseClient = ClientType.None;
            SoCrmPath = String.Empty;
            NetserverConfig = String.Empty;
            CsURL = String.Empty;
        }

        [IgnoreDataMember]
        public bool IsTransparent { get; set; }

        [IgnoreDataMember]
        public DateTime LastConfigUpdate { get { return GetLastConfigUpdate(); } }

        /// <summary>
        /// Takes any URL into the application and stores the full service address. For example, a
        /// path of /app/default.aspx is stored here as /app/Services/MailLinkService.svc, and as
        /// /app/ in _siteUrl. Only this URL is serialized, so loading a file rebuilds SiteUrl
        /// through this setter.
        /// </summary>
        [DataMember]
        public string ServiceUrl
        {
            get { return _serviceUrl; }
            set
            {
                _serviceUrl = CalculateServiceUrl(value);
                _siteUrl = CalculateSiteUrl(_serviceUrl);
            }
        }

        /// <summary>
        /// The root gets Services/MailLinkService.svc appended for _serviceUrl, and removing that
        /// suffix maps it back to the same root.
        /// </summary>
        public string SiteUrl
        {
            get { return _siteUrl; }
            set
            {
                _siteUrl = CalculateSiteUrl(value);
                _serviceUrl = CalculateServiceUrl(_siteUrl);
            }
        }

        private static string CalculateServiceUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            { return null; }
            return UrlHelper.ResolveServiceUrl(url, "Services/MailLinkService.svc");
        }

        public static string CalculateSiteUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;

            return UrlHelper.ResolveApplicationRoot(url);
        }

        [IgnoreDataMember]
        public string NetserverConfig { get; set; }

        [DataMember]
        public string SoCrmPath { get; set; }

        [DataMember]
        public string LastUsedIniPath { get; set; }

        [DataMember]
        public string IISUsername { get; set; }

        [DataMember]
        public string IISPassword { get; set; }
        [DataMember]
        public string SoUsername { get; set; }

        [DataMember]
        public string SoPassword { get; set; }

        [DataMember]
        public bool RememberMe { get; set; }

        [DataMember]
        public ClientType UseClient { get; set; }

        [DataMember]
        public string CsURL { get; set; }

        [DataMember(Name = "Ticket")]
        public string Ticket { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }

        public string CSTicketSession { get; set; }

        public string CSCustomerSession { get; set; }


        /// <summary>
        /// Serialized through the private field under the member name Name. It is set by the
        /// constructor that takes a non-empty company name, and by deserialization.
        /// </summary>
        [DataMember(Name = "Name")]
        private string _name = string.Empty;
        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
            }
        }

        public bool IsConfigured { get; set; }

        /// <summary>
        /// Does nothing when IsTransparent is set. Otherwise it marks the object configured and
        /// truncates default.site under the same per-path lock that Load uses. It then writes the
        /// Base64 text with a trailing line break, which Convert.FromBase64String skips when
        /// loading.
        /// </summary>
        public void Save()
        {
            if (IsTransparent)
               return;

            var filename = GetFileName();
            IsConfigured = true;
            lock(FileLockProvider.GetFor(filename))
            using (var strm = new FileStream(filename, FileMode.Create))
            using (var writer = new StreamWriter(strm))
            {
                writer.WriteLine(WriteToXml());
            }
        }



        private DateTime GetLastConfigUpdate()
        {
            var defaultSiteFile = GetFileName();

            if (!File.Exists(defaultSiteFile))
            {
                return DateTime.MinValue;
            }

            return File.GetLastWriteTime(defaultSiteFile);
        }

        public static string GetFileName()
        {
            return Path.Combine(GetSiteDirectory(), "default.site");
        }
        #region xml serializers
        public static SiteInfo LoadFromXml(string text, out bool bLoadedUncrypted)
        {
            return XmlToContractObject<SiteInfo>(text, out bLoadedUncrypted);
        }

        public string WriteToXml()
        {
            return ContractObjectToXml<SiteInfo>(this);
        }
        #endregion//

        public static SiteInfo LoadFromStream(Stream stream, out bool bLoadedUncrypted)
        {
            using (StreamReader reader = new StreamReader(stream))
                return LoadFromXml(reader.ReadToEnd(), out bLoadedUncrypted);
        }

        public void SaveLicenseAsXml(string fileName)
        {
            File.WriteAllText(fileName, WriteToXml());
        }

        #region Xml contract helper methods
        /// <summary>
        /// First treats the text as Base64 of encrypted XML. Any failure in decoding, decryption or
        /// parsing falls to the catch, which sets bLoadedUncrypted and parses the text as plain
        /// UTF-8 XML; an exception from that second attempt reaches the caller. Empty text returns
        /// null with the flag false.
        /// </summary>
        private static T XmlToContractObject<T>(string xml, out bool bLoadedUncrypted) where T : class
        {
            try
            {
                bLoadedUncrypted = false;
                if (string.IsNullOrEmpty(xml)) return default(T);
                using (MemoryStream memStream = new MemoryStream(Convert.FromBase64String(xml)))
                using (CryptoStream cryptStream = GetEncryptor(memStream, false))
                using (XmlDictionaryReader jsonReader = XmlDictionaryReader.CreateTextReader(cryptStream, System.Text.Encoding.UTF8, new System.Xml.XmlDictionaryReaderQuotas(), null))
                    return new DataContractSerializer(typeof(T)).ReadObject(jsonReader) as T;
            }
            catch (Exception)
            {
                bLoadedUncrypted = true;
                using (XmlDictionaryReader jsonReader = XmlDictionaryReader.CreateTextReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), System.Text.Encoding.UTF8, new System.Xml.XmlDictionaryReaderQuotas(), null))
                    return new DataContractSerializer(typeof(T)).ReadObject(jsonReader) as T;
            }
        }

        private static string ContractObjectToXml<T>(T obj) where T : class
        {
            DataContractSerializer serializer = new DataContractSerializer(obj.GetType());
            using (MemoryStream memStream = new MemoryStream())
            using (CryptoStream cryptStream = GetEncryptor(memStream, true))
            {
                serializer.WriteObject(cryptStream, obj);
                // FlushFinalBlock writes the last padded block before the buffer is read. Only
                // memStream.Length bytes are copied, because GetBuffer returns the whole
                // underlying array, which can be longer.
                cryptStream.FlushFinalBlock();
                memStream.Position = 0;
                var bytes = new byte[memStream.Length];
                Array.Copy(memStream.GetBuffer(), bytes, bytes.Length);
                return Convert.ToBase64String(bytes);
            }
        }

        private static Rfc2898DeriveBytes GetKey()
        {
            var identity = WindowsIdentity.GetCurrent();
            // Mono has no security identifiers: there the user's name keys the file.
            return new Rfc2898DeriveBytes(Type.GetType("Mono.Runtime") == null ? identity.User.Value : identity.Name, BYTES);
        }

        /// <summary>
        /// Builds a TripleDES transform with a 16-byte key from Rfc2898DeriveBytes over the user's
        /// SID (or name) and a fixed IV. Since the key follows the account, text saved under one
        /// user does not decrypt to the same XML under another.
        /// </summary>
        private static CryptoStream GetEncryptor(Stream stream, bool bEncrypt)
        {
            TripleDES des = TripleDES.Create();
            Rfc2898DeriveBytes key = GetKey();
            des.Key = key.GetBytes(16);
            des.IV = SiteInfo.IV;
            if (bEncrypt)
                return (new CryptoStream(stream, des.CreateEncryptor(), CryptoStreamMode.Write));
            return (new CryptoStream(stream, des.CreateDecryptor(), CryptoStreamMode.Read));
        }

        // Placeholder values; supply the real 64-byte salt and 8-byte IV.
        private static byte[] BYTES = new byte[64];
        private static byte[] IV = new byte[8];
        #endregion
    }
}
