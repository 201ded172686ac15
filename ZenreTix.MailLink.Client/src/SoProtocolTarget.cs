/*
 * Turns archive states, matches, document records and archive tasks into one set of CRM ids
 * (company, person, document, appointment) for building a link target. Every GetFor overload
 * returns null for null input and otherwise copies only the ids its source carries, leaving the
 * rest at zero. Only the DocumentArchivedState overload has to decode whether its contact is a
 * company or a person, which it reads from the sign of a single id.
 */
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// Contains the ID's needed to generate a SoProtocol URL.
    /// </summary>
    public class SoProtocolTarget
    {
        /// <summary>
        /// Zero means "not set" for each id, because every factory leaves the ids it does not
        /// assign at the int default.
        /// </summary>
        public int CompanyId { get; set; }
        public  int PersonId { get; set; }
        public  int DocumentId { get; set; }
        public  int AppointmentId { get; set; }

        /// <summary>
        /// Obtain a <see cref="SoProtocolTarget"/> for a <see cref="DocumentArchivedState"/> instance.
        /// </summary>
        public static SoProtocolTarget GetFor(DocumentArchivedState state)
        {
            // No target address if there is no contact.
            if (object.ReferenceEquals(state, null))
            {
                return null;
            }
            else if (state.ContactId == 0)
            {
                // A contact id of zero means nothing is linked, so no target is produced even when
                // document or appointment ids are present.
                return null;
            }
            else if (state.ContactId > 0)
            {
                // Positive contact ids are company ids; PersonId stays 0.
                return new SoProtocolTarget()
                {
                    AppointmentId = state.AppointmentId,
                    DocumentId = state.DocumentId,
                    CompanyId = state.ContactId
                };
            }
            else
            {
                // Negative contact ids stand for persons: ContactId -42 gives PersonId 42, with
                // CompanyId left at 0.
                return new SoProtocolTarget()
                {
                    AppointmentId = state.AppointmentId,
                    DocumentId = state.DocumentId,
                    PersonId = -state.ContactId
                };
            }
        }


        /// <summary>
        /// Obtain a <see cref="SoProtocolTarget"/> for a <see cref="Match"/> instance.
        /// </summary>
        public static SoProtocolTarget GetFor(Match match)
        {
            if (object.ReferenceEquals(match, null))
            {
                return null;
            }

            // Match ids are strings, so they go through TryParse; a null or non-numeric Id such as
            // "abc" gives PersonId 0 instead of an exception.
            return new SoProtocolTarget()
            {
                PersonId = TryParse(match.Id),
                CompanyId = TryParse(match.ParentId),
            };
        }

        /// <summary>
        /// Obtain a <see cref="SoProtocolTarget"/> for a <see cref="CompanyAndPersonMatch"/> instance.
        /// </summary>
        public static SoProtocolTarget GetFor(CompanyAndPersonMatch match)
        {
            if (object.ReferenceEquals(match, null))
            {
                return null;
            }

            return new SoProtocolTarget()
            {
                PersonId = match.PersonId,
                CompanyId = match.CompanyId,
            };
        }

        /// <summary>
        /// Obtain a <see cref="SoProtocolTarget"/> for a <see cref="DocumentInfo"/> instance.
        /// </summary>
        public static SoProtocolTarget GetFor(DocumentInfo docInfo)
        {
            if (object.ReferenceEquals(docInfo, null))
            {
                return null;
            }

            return new SoProtocolTarget()
            {
                CompanyId = docInfo.Contact,
                PersonId = docInfo.Person,
                DocumentId = docInfo.DocumentId,
            };
        }

        /// <summary>
        /// Obtain a <see cref="SoProtocolTarget"/> for an <see cref="ArchiveTaskData"/> instance.
        /// </summary>
        public static SoProtocolTarget GetFor(ArchiveTaskData taskInfo)
        {
            if (object.ReferenceEquals(taskInfo, null))
            {
                return null;
            }

            return new SoProtocolTarget()
            {
                CompanyId = taskInfo.Contact,
                PersonId =  taskInfo.Person,
                AppointmentId = taskInfo.AppointmentId,
            };
        }

        /// <summary>
        /// int.TryParse sets the out value to 0 when it fails, so null, non-numeric or out-of-range
        /// text all give 0 and the return value of TryParse can be ignored.
        /// </summary>
        static int TryParse(string value)
        {
            int tmp = 0;
            int.TryParse(value, out tmp);
            return tmp;
        }

    }
}
