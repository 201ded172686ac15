/*
 * Classifies meeting-response message classes and .ics file names, and pulls the first UID value
 * out of raw invitation text without a full parse.
 */
using System;

namespace ZenreTix.Mail.Utils
{
    public static class IcsUtil
    {
        public static bool IsMeetingInvitationResponse(string messageClass)
        {
            // Null counts as empty. The comparison ignores case and covers positive, negative and
            // tentative responses plus cancellations.
            var lowerMessageClass = (messageClass ?? "").ToLowerInvariant();
            return lowerMessageClass == "ipm.schedule.meeting.resp.pos" || lowerMessageClass == "ipm.schedule.meeting.resp.neg" || lowerMessageClass == "ipm.schedule.meeting.resp.tent" || lowerMessageClass == "ipm.schedule.meeting.canceled";
        }

        public static bool IsInvitationFile(string fileName)
        {
            return (fileName ?? "").EndsWith(".ics", StringComparison.InvariantCultureIgnoreCase); 
        }

        public static string GetUid(byte[] data)
        {
            return GetUid(System.Text.Encoding.UTF8.GetString(data));
        }

        public static string GetUid(string data)
        {
            // CR and LF both split lines, and empty pieces are dropped. Folded lines are not
            // joined, so a UID folded across lines yields only its first part.
            foreach (var line in (data ?? "").Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string uid;
                if (TryGetUid(line, out uid))
                    return uid;
            }
            return null;
        }

        static bool TryGetUid(string line, out string uid)
        {
            if (line.ToLowerInvariant().StartsWith("uid:") && line.Length > 4)
            {
                uid = line.Substring(4);
                return true;
            }
            uid = null;
            return false;
        }
    }
}
