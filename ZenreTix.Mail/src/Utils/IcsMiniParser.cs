/*
 * Reads iCalendar text into a flat, ordered list of unfolded content lines and gives ORGANIZER and
 * UID lines their own types. It writes the list back out folded at 75 characters. Parse joins each
 * continuation line (one starting with a space or tab) onto the line before it, and passes every
 * finished line to AddResults for typing. Callers then find, replace, insert or remove entries in
 * Entries and call ToString. No BEGIN/END nesting is tracked, so entries are matched only by their
 * text and their position in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenreTix.Mail.Utils
{
    public class IcsMiniParser
    {
        /// <summary>
        /// The setter is private, but the list itself can be changed, and it keeps document order.
        /// </summary>
        public List<IcsEntry> Entries { get; private set; }

        public IcsMiniParser(string icsContent)
        {
            if (icsContent == null)
                throw new ArgumentNullException("icsContent");

            Entries = Parse(icsContent);
        }

        public IcsMiniParser(byte[] icsContentBytes)
        {
            if (icsContentBytes == null)
                throw new ArgumentNullException("icsContentBytes");

            string icsContent = Encoding.UTF8.GetString(icsContentBytes);
            Entries = Parse(icsContent);
        }

        #region implementation

        public static List<IcsEntry> Parse(string icsContent)
        {            
            var results = new List<IcsEntry>();
            // Only CRLF ends a line, so text with bare LF line ends stays one entry.
            var lines = icsContent.Split(new[] { "\r\n" }, StringSplitOptions.None);
            var line = string.Empty;
            foreach (var thisLine in lines)
            {
                // Unfolding turns "DESCRIPTION:ab" followed by " cd" into "DESCRIPTION:abcd",
                // because only the first character of the continuation is dropped.
                var continuation = IsContinuation(thisLine);

                if (!continuation)
                {
                    // Flushes the previous logical line. On the first line that is still empty,
                    // and AddResults ignores it.
                    AddResults(line, results);
                    line = thisLine;
                }
                else
                {
                    line = line + thisLine.Substring(1);
                }
            }

            // The last logical line is flushed here. A trailing CRLF leaves an empty final piece,
            // which is skipped.
            if (!String.IsNullOrEmpty(line))
                AddResults(line, results);

            return results;
        }

        static void AddResults(string line, List<IcsEntry> entries)
        {
            if (string.IsNullOrEmpty(line)) return;
            // The ORGANIZER test is case-sensitive while the UID test is not. A lowercase
            // "organizer:" line therefore becomes a plain entry that GetOrganizer will not find.
            if (line.StartsWith("ORGANIZER:") || line.StartsWith("ORGANIZER;"))
            {
                entries.Add(IcsOrganizer.Parse(line));
                return;
            }

            if (line.ToLowerInvariant().StartsWith("uid:"))
            {
                entries.Add(IcsUid.Parse(line));
                return;
            }

            entries.Add(new IcsEntry {RawValue = line});
        }

        static bool IsContinuation(string line)
        {
            return line.StartsWith(" ") || line.StartsWith("\t");
        }

        public IcsOrganizer GetOrganizer()
        {
            foreach (var t in Entries)
            {
                if (t is IcsOrganizer) return (IcsOrganizer) t;
            }

            return null;
        }

        public IcsUid GetUid()
        {
            foreach (var t in Entries)
            {
                if (t is IcsUid) return (IcsUid) t;
            }

            return null;
        }

        /// <summary>
        /// Replaces only the first organizer. If there is none, the new one is appended after the
        /// last entry, which in a complete document is END:VCALENDAR.
        /// </summary>
        public void SetOrganizer(IcsOrganizer organizer)
        {
            for (var t = 0; t < Entries.Count; t++)
            {
                if (Entries[t] is IcsOrganizer)
                {
                    Entries[t] = organizer;
                    return;
                }
            }

            Entries.Add(organizer);
        }

        /// <summary>
        /// Accepted maps to ACCEPT, Declined and Canceled map to DECLINE, and any other status maps
        /// to TENTATIVE. Each call inserts another line.
        /// </summary>
        public void AddSOIcalMethod(InvitationStatus invitationStatus)
        {
            try
            {
                var icalMethod = "X-ZENRETIX-OML-METHOD:";
                switch (invitationStatus)
                {
                    case InvitationStatus.Accepted:
                        icalMethod += "ACCEPT";
                        break;
                    case InvitationStatus.Declined:
                    case InvitationStatus.Canceled:
                        icalMethod += "DECLINE";
                        break;
                    default:
                        icalMethod += "TENTATIVE";
                        break;
                }

                // Needs an entry equal to "BEGIN:VEVENT", ignoring case. Without one, First
                // throws, the catch returns and nothing is inserted. IndexOf finds that same
                // object by reference.
                var icalEntry = new IcsEntry { RawValue = icalMethod };

                //Place directly after the VEVENT BEGIN tag
                var insertionIndex = Entries.IndexOf(Entries.First(entry => entry.RawValue.ToLowerInvariant().Equals("begin:vevent"))) + 1;

                //Insert
                Entries.Insert(insertionIndex, icalEntry);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// AppendLine puts Environment.NewLine between entries, and nothing follows the last one.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            var first = true;
            foreach (var entry in Entries)
            {
                if (!first)
                {
                    sb.AppendLine();
                }
                sb.Append(entry.ToString());
                first = false;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the first entry with the given name.
        /// Example:                 IcsEntry entry = parser.GetEntry("X-ZENRETIX-VIDEOMEETINGURL");
        /// </summary>
        /// <param name="entryName"></param>
        /// <returns></returns>
        public IcsEntry GetEntry(string entryName)
        {
            if (String.IsNullOrWhiteSpace(entryName))
                throw new ArgumentNullException("entryName");
            foreach (var entry in Entries)
            {
                // Requiring ":" or ";" after the name keeps "UID" from matching a line such as
                // "UIDX:1". Only the first match is returned.
                if (entry.RawValue.StartsWith(entryName + ":", StringComparison.OrdinalIgnoreCase) ||
                    entry.RawValue.StartsWith(entryName + ";", StringComparison.OrdinalIgnoreCase))
                    return entry;
            }
            return null;
        }

        /// <summary>
        /// Removes by reference and ignores null, so a GetEntry result can be passed straight in.
        /// </summary>
        public void RemoveEntry(IcsEntry entry)
        {
            if(entry != null)
                Entries.Remove(entry);
        }

        public void FilterIncomptibleIcsData()
        {
            //Filter out X-ALT-DESC ics attribute.
            //This attribute contains HTML which messes up OWA and no other host uses it.
            IcsEntry altDesc = GetEntry("x-alt-desc");
            // Only the first X-ALT-DESC line is removed.
            RemoveEntry(altDesc);
        }

        public void FilterIncomptibleIcsDataForOutlook()
        {
            //Filter out ZenreTix specific X-ZENRETIX-VIDEOMEETINGURL, which is not used anywhere by Outlook
            //This attribute makes the exchange server revert to Calendar formatting, making RDP and Locations not visible
            var videoMeetingUrl = GetEntry("X-ZENRETIX-VIDEOMEETINGURL");
            if (videoMeetingUrl != null) RemoveEntry(videoMeetingUrl);
        }
        #endregion

        #region Classes

        public class IcsEntry
        {
            /// <summary>
            /// The limit is counted in UTF-16 characters, not bytes, so a line with non-ASCII text
            /// can exceed 75 bytes.
            /// </summary>
            const int IcsContentLineLength = 75;

            public string RawValue { get; set; }

            public override string ToString()
            {
                if (RawValue.Length <= IcsContentLineLength)
                {
                    return RawValue;
                }

                // A 160-character value becomes chunks of 75, 75 and 10, joined by CRLF plus a
                // space. Parse removes that space again when reading.
                var chunks = GetChunks();
                var result = string.Empty;

                var first = true;
                foreach (var chunk in chunks)
                {
                    if (!first)
                    {
                        result += "\r\n ";
                    }

                    result += chunk;
                    first = false;
                }

                return result;
            }

            List<string> GetChunks()
            {
                var result = new List<string>();
                var remaining = RawValue;
                // A value of exactly 150 characters gives two chunks of 75, because the loop stops
                // once 75 or fewer characters remain.
                for (; remaining.Length > IcsContentLineLength; remaining = remaining.Substring(IcsContentLineLength))
                {
                    var chunk = remaining.Substring(0, IcsContentLineLength);
                    result.Add(chunk);
                }

                result.Add(remaining);
                return result;
            }
        }

        public class IcsOrganizer : IcsEntry
        {
            public string Email { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// Recognizes three shapes, ignoring case. "ORGANIZER:mailto:x" sets Email,
            /// "ORGANIZER;CN=n" without mailto sets Name, and "ORGANIZER;CN=n:mailto:x" sets both.
            /// Everything after "CN=" up to ":mailto:" becomes Name, so "CN=Ann;ROLE=CHAIR" gives
            /// "Ann;ROLE=CHAIR". Other shapes set neither field, and ToString then writes RawValue
            /// unchanged.
            /// </summary>
            public new static IcsOrganizer Parse(string line)
            {
                var result = new IcsOrganizer {RawValue = line};

                if (line.StartsWith("organizer:mailto:", StringComparison.OrdinalIgnoreCase))
                {
                    result.Email = line.Substring("organizer:mailto:".Length);
                } 
                else if (line.StartsWith("organizer;cn=", StringComparison.OrdinalIgnoreCase) && (line.IndexOf(":mailto:", StringComparison.OrdinalIgnoreCase) == -1))
                {
                    result.Name = line.Substring("organizer;cn=".Length);
                }
                else if (line.StartsWith("organizer;cn=", StringComparison.OrdinalIgnoreCase) && (line.IndexOf(":mailto:", StringComparison.OrdinalIgnoreCase) != -1))
                {
                    var cn = line.Substring("organizer;cn=".Length);
                    var emailStart = cn.IndexOf(":mailto:", StringComparison.OrdinalIgnoreCase);
                    var name = cn.Substring(0, emailStart);
                    var email = cn.Substring(emailStart + ":mailto:".Length);
                    result.Name = name;
                    result.Email = email;
                }

                return result;
            }

            /// <summary>
            /// Rebuilds RawValue from Name and Email whenever either is set, so edits to those
            /// properties reach the output. It then folds the result through the base ToString.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(Email))
                {
                    RawValue = "ORGANIZER;CN=" + OutputEscape(Name) + ":mailto:" + OutputEscape(Email);
                }
                else if (!string.IsNullOrWhiteSpace(Name) && string.IsNullOrWhiteSpace(Email))
                {
                    RawValue = "ORGANIZER;CN=" + OutputEscape(Name);
                }
                else if (string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(Email))
                {
                    RawValue = "ORGANIZER:mailto:" + OutputEscape(Email);
                }

                return base.ToString();
            }

            /// <summary>
            /// All double quotes are stripped first, and the value is quoted again only if it holds
            /// a semicolon, colon or comma. A parsed Name that kept its quotes, such as a quoted
            /// "Doe, Jane", therefore comes out quoted once, while a plain name stays unquoted.
            /// </summary>
            string OutputEscape(string value)
            {
                while (value.Contains("\""))
                    value = value.Replace("\"", "");

                //If it has a ; or : or ,, it needs to be escaped using quote-marks
                if (value.Contains(";") || value.Contains(":") || value.Contains(","))
                {
                    return "\"" + value + "\"";
                }

                return value;
            }
        }

        public class IcsUid : IcsEntry
        {
            public new static IcsUid Parse(string line)
            {
                // Uid keeps the original case of the text after "uid:". A bare "UID:" line gives
                // null.
                var result = new IcsUid() {RawValue = line};
                if (line.ToLowerInvariant().StartsWith("uid:") && line.Length > 4)
                {
                    result.Uid = line.Substring(4);
                }
                else
                {
                    result.Uid = null;
                }

                return result;
            }

            public string Uid { get; set; }
        }

        #endregion
    }
}
