/*
 * A plain ticket record with no data contract. Public underscore fields hold the values and
 * matching read-only properties return them, so code must fill the fields directly because the
 * properties have no setters.
 */
using System;

namespace ZenreTix.MailLink.Core
{
    public class TicketInfo
    {
        /// <summary>
        /// The fields are publicly writable. Each property returns whatever was last assigned to
        /// its field, which is null until then.
        /// </summary>
        public string _TicketId;
        public string _Title;
        public string _Owner;
        public string _Category;
        public string _Priority;
        public string _Company;
        public string _Customer;
        public string _TicketUrl;

        /// <summary>
        /// Read-only view of _TicketId; assign through the field.
        /// </summary>
        public String TicketId
        {
            get
            {
                return _TicketId;
            }
        }

        public String Title
        {
            get
            {
                return _Title;
            }
        }
        public String Owner
        {
            get
            {
                return _Owner;
            }
        }
        public string Category
        {
            get
            {
                return _Category;
            }
        }

        public string Priority
        {
            get
            {
                return _Priority;
            }
        }

        public String Company
        {
            get
            {
                return _Company;
            }
        }
        public String Customer
        {
            get
            {
                return _Customer;
            }
        }
    }
}
