namespace ZenreTix.Mail.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings / content etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenreTix.Mail.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static System.Drawing.Bitmap Find
        {
            get
            {
                object obj = ResourceManager.GetObject("Find", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap info
        {
            get
            {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Icon LegacyArchive
        {
            get
            {
                object obj = ResourceManager.GetObject("LegacyArchive", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon LegacyPerson
        {
            get
            {
                object obj = ResourceManager.GetObject("LegacyPerson", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon LegacyRequest
        {
            get
            {
                object obj = ResourceManager.GetObject("LegacyRequest", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon LegacyTask
        {
            get
            {
                object obj = ResourceManager.GetObject("LegacyTask", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007Archive
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007Archive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007Archived
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007Archived", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007Attach
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007Attach", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007EmailTemplate
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007EmailTemplate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007ExportRFC
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007ExportRFC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007FixEmail
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007FixEmail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007Person
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007Person", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007Request
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007Request", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2007Task
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2007Task", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019Archive
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019Archive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019Archived
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019Archived", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019Attach
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019Attach", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019EmailTemplate
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019EmailTemplate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019ExportRFC
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019ExportRFC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019FixEmail
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019FixEmail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019ImportAppointment
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019ImportAppointment", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019Person
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019Person", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019Request
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019Request", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OutlookMailLink2019Task
        {
            get
            {
                object obj = ResourceManager.GetObject("OutlookMailLink2019Task", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap runningbatch
        {
            get
            {
                object obj = ResourceManager.GetObject("runningbatch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SettingsAbout
        {
            get
            {
                object obj = ResourceManager.GetObject("SettingsAbout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SettingsAccount
        {
            get
            {
                object obj = ResourceManager.GetObject("SettingsAccount", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SettingsArchive
        {
            get
            {
                object obj = ResourceManager.GetObject("SettingsArchive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SettingsGeneral
        {
            get
            {
                object obj = ResourceManager.GetObject("SettingsGeneral", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Warning_1
        {
            get
            {
                object obj = ResourceManager.GetObject("Warning_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Warning_2
        {
            get
            {
                object obj = ResourceManager.GetObject("Warning_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Warning_Error
        {
            get
            {
                object obj = ResourceManager.GetObject("Warning_Error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Warning_Info
        {
            get
            {
                object obj = ResourceManager.GetObject("Warning_Info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
