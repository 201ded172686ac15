namespace Redemption {
    
    
    /// <summary>
    /// ISafeMeetingItem Interface
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("F7919641-3978-4668-8388-7310329C800E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISafeMeetingItem : _ISafeItem {
        
        #region "Getters and Setters"

        [System.Runtime.InteropServices.DispIdAttribute(12245934)]
        object Item {
            [System.Runtime.InteropServices.DispIdAttribute(12245934)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(12245934)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        
        [System.Runtime.CompilerServices.IndexerName("Fields")]
        [System.Runtime.InteropServices.DispIdAttribute(12245937)]
        object this[
                    [System.Runtime.InteropServices.InAttribute()]
                    int PropTag] {
            [System.Runtime.InteropServices.DispIdAttribute(12245937)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(12245937)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(12245930)]
        AddressEntry Sender {
            [System.Runtime.InteropServices.DispIdAttribute(12245930)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(63508)]
        SafeRecipients Recipients {
            [System.Runtime.InteropServices.DispIdAttribute(63508)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(63509)]
        Attachments Attachments {
            [System.Runtime.InteropServices.DispIdAttribute(63509)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string AuthKey {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        #endregion
        
        #region "Methods"

        [System.Runtime.InteropServices.DispIdAttribute(61557)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Send();

        [System.Runtime.InteropServices.DispIdAttribute(61521)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveAs([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Path, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type);
        #endregion

    }
    
    /// <summary>
    /// ISafeRecipient Interface
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("5C61669E-F0CE-4126-B365-316588E6228F")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISafeRecipient {
        
        #region "Getters and Setters"

        [System.Runtime.InteropServices.DispIdAttribute(12291)]
        string Address {
            [System.Runtime.InteropServices.DispIdAttribute(12291)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(121)]
        AddressEntry AddressEntry {
            [System.Runtime.InteropServices.DispIdAttribute(121)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(121)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        #endregion
        
        #region "Methods"

        [System.Runtime.InteropServices.DispIdAttribute(113)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Resolve([System.Runtime.InteropServices.InAttribute()] bool ShowDialog = false);
        #endregion

    }
    
    /// <summary>
    /// ISafeReportItem Interface
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("03C3860D-86B7-4F36-924C-3B1AD93B4C79")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISafeReportItem : _ISafeItem {
        
        #region "Getters and Setters"

        [System.Runtime.InteropServices.DispIdAttribute(12245934)]
        object Item {
            [System.Runtime.InteropServices.DispIdAttribute(12245934)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(12245934)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        
        [System.Runtime.CompilerServices.IndexerName("Fields")]
        [System.Runtime.InteropServices.DispIdAttribute(12245937)]
        object this[
                    [System.Runtime.InteropServices.InAttribute()]
                    int PropTag] {
            [System.Runtime.InteropServices.DispIdAttribute(12245937)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(12245937)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(63508)]
        SafeRecipients Recipients {
            [System.Runtime.InteropServices.DispIdAttribute(63508)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(63509)]
        Attachments Attachments {
            [System.Runtime.InteropServices.DispIdAttribute(63509)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string AuthKey {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        
        [System.Runtime.InteropServices.DispIdAttribute(37120)]
        string Body {
            [System.Runtime.InteropServices.DispIdAttribute(37120)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(37120)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        #endregion
        
        #region "Methods"

        [System.Runtime.InteropServices.DispIdAttribute(61557)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Send();

        [System.Runtime.InteropServices.DispIdAttribute(61521)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveAs([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Path, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type);
        #endregion

    }

    /// <summary>
    /// rdoDefaultFolders Enumeration
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("0710311C-A3F3-4CF1-9407-87439D38C544")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoDefaultFolders")]
    public enum rdoDefaultFolders {
        
        /// <summary>
        /// [Value = 3]olFolderDeletedItems
        /// </summary>
        olFolderDeletedItems = 3,
        
        /// <summary>
        /// [Value = 4]olFolderOutbox
        /// </summary>
        olFolderOutbox = 4,
        
        /// <summary>
        /// [Value = 5]olFolderSentMail
        /// </summary>
        olFolderSentMail = 5,
        
        /// <summary>
        /// [Value = 6]olFolderInbox
        /// </summary>
        olFolderInbox = 6,
        
        /// <summary>
        /// [Value = 9]olFolderCalendar
        /// </summary>
        olFolderCalendar = 9,
        
        /// <summary>
        /// [Value = 10]olFolderContacts
        /// </summary>
        olFolderContacts = 10,
        
        /// <summary>
        /// [Value = 11]olFolderJournal
        /// </summary>
        olFolderJournal = 11,
        
        /// <summary>
        /// [Value = 12]olFolderNotes
        /// </summary>
        olFolderNotes = 12,
        
        /// <summary>
        /// [Value = 13]olFolderTasks
        /// </summary>
        olFolderTasks = 13,
        
        /// <summary>
        /// [Value = 16]olFolderDrafts
        /// </summary>
        olFolderDrafts = 16,
        
        /// <summary>
        /// [Value = 18]olPublicFoldersAllPublicFolders
        /// </summary>
        olPublicFoldersAllPublicFolders = 18,
        
        /// <summary>
        /// [Value = 19]olFolderConflicts
        /// </summary>
        olFolderConflicts = 19,
        
        /// <summary>
        /// [Value = 20]olFolderSyncIssues
        /// </summary>
        olFolderSyncIssues = 20,
        
        /// <summary>
        /// [Value = 21]olFolderLocalFailures
        /// </summary>
        olFolderLocalFailures = 21,
        
        /// <summary>
        /// [Value = 22]olFolderServerFailures
        /// </summary>
        olFolderServerFailures = 22,
        
        /// <summary>
        /// [Value = 23]olFolderJunk
        /// </summary>
        olFolderJunk = 23,
        
        /// <summary>
        /// [Value = 25]olFolderRssSubscriptions
        /// </summary>
        olFolderRssSubscriptions = 25,
        
        /// <summary>
        /// [Value = 28]olFolderToDo
        /// </summary>
        olFolderToDo = 28,
        
        /// <summary>
        /// [Value = 29]olFolderManagedEmail
        /// </summary>
        olFolderManagedEmail = 29,
        
        /// <summary>
        /// [Value = 9029]olPublicFoldersFavorites
        /// </summary>
        olPublicFoldersFavorites = 9029,
        
        /// <summary>
        /// [Value = 30]olFolderSuggestedContacts
        /// </summary>
        olFolderSuggestedContacts = 30,
        
        /// <summary>
        /// [Value = 9031]olFolderArchive
        /// </summary>
        olFolderArchive = 9031,
        
        /// <summary>
        /// [Value = 9032]olFolderAllItemsSearch
        /// </summary>
        olFolderAllItemsSearch = 9032,
    }
    
    /// <summary>
    /// rdoSaveAsType Enumeration
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("CA23DA0B-87D1-4FEC-AA2D-A3B634E515E9")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoSaveAsType")]
    public enum rdoSaveAsType {
        
        /// <summary>
        /// [Value = 0]olTXT
        /// </summary>
        olTXT = 0,
        
        /// <summary>
        /// [Value = 1]olRTF
        /// </summary>
        olRTF = 1,
        
        /// <summary>
        /// [Value = 2]olTemplate
        /// </summary>
        olTemplate = 2,
        
        /// <summary>
        /// [Value = 3]olMSG
        /// </summary>
        olMSG = 3,
        
        /// <summary>
        /// [Value = 4]olDoc
        /// </summary>
        olDoc = 4,
        
        /// <summary>
        /// [Value = 5]olHTML
        /// </summary>
        olHTML = 5,
        
        /// <summary>
        /// [Value = 6]olVCard
        /// </summary>
        olVCard = 6,
        
        /// <summary>
        /// [Value = 7]olVCal
        /// </summary>
        olVCal = 7,
        
        /// <summary>
        /// [Value = 8]olICal
        /// </summary>
        olICal = 8,
        
        /// <summary>
        /// [Value = 9]olMSGUnicode
        /// </summary>
        olMSGUnicode = 9,
        
        /// <summary>
        /// [Value = 1024]olRFC822
        /// </summary>
        olRFC822 = 1024,
        
        /// <summary>
        /// [Value = 1025]olTNEF
        /// </summary>
        olTNEF = 1025,
        
        /// <summary>
        /// [Value = 1026]olRTFNoHeaders
        /// </summary>
        olRTFNoHeaders = 1026,
        
        /// <summary>
        /// [Value = 10]olMHTML
        /// </summary>
        olMHTML = 10,
        
        /// <summary>
        /// [Value = 1027]_olMHTML
        /// </summary>
        _olMHTML = 1027,
        
        /// <summary>
        /// [Value = 1028]olMHTMLNoHeaders
        /// </summary>
        olMHTMLNoHeaders = 1028,
        
        /// <summary>
        /// [Value = 1029]olVToDo
        /// </summary>
        olVToDo = 1029,
        
        /// <summary>
        /// [Value = 1030]olRFC822_Outlook
        /// </summary>
        olRFC822_Outlook = 1030,
        
        /// <summary>
        /// [Value = 1031]olRFC822_Redemption
        /// </summary>
        olRFC822_Redemption = 1031,
        
        /// <summary>
        /// [Value = 1032]olMHTMLWithAddresses
        /// </summary>
        olMHTMLWithAddresses = 1032,
        
        /// <summary>
        /// [Value = 1033]olHTMLEmbeddedImages
        /// </summary>
        olHTMLEmbeddedImages = 1033,
        
        /// <summary>
        /// [Value = 1034]olFTS
        /// </summary>
        olFTS = 1034,
        
        /// <summary>
        /// [Value = 1035]olMsgWithSummary
        /// </summary>
        olMsgWithSummary = 1035,
        
        /// <summary>
        /// [Value = 1036]olRFC822_Tnef
        /// </summary>
        olRFC822_Tnef = 1036,
        
        /// <summary>
        /// [Value = 1037]olHTMLEmbeddedImagesNoHeaders
        /// </summary>
        olHTMLEmbeddedImagesNoHeaders = 1037,
    }
}
