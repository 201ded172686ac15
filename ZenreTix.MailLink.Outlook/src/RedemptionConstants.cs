/*
 * Holds MAPI property tags for the Fields indexers of Redemption items, plus Win32
 * memory-allocation and MAPI open flags.
 */
namespace ZenreTix.MailLink.Outlook
{
    /// <summary>
    /// Some missing apis in Redemption 
    /// </summary>
    public static class RedemptionConstants
    {
        /// <summary>
        /// Each tag holds the property id in its high word and the value type in its low word,
        /// where 0x001E is an 8-bit string.
        /// </summary>
        public const int SENDEREMAIL = 0x0C1F001E;
        /// <summary>
        /// A low word of 0x0040 marks a time value.
        /// </summary>
        public const int SUBMITTIME = 0x00390040;
        public const int ADDRESSTYPE = 0x0064001E;
        public const int ATTACHFILENAME = 0x3704001E;
        public const int UNIQUEMAILID = 0x1035001E;
        /// <summary>
        /// Same value as PR_EMAIL, so both names read the same property.
        /// </summary>
        public const int PrSMTPAddress = 0x39FE001E;
        public const int PR_EMAIL = 0x39FE001E;    //http://msdn.microsoft.com/en-us/library/office/cc842293.aspx
        public const int PR_SENDER_ADDRTYPE = 0x0C1E001E;
        public const int GMEM_MOVEABLE = 0x2;
        public const int GMEM_ZEROINIT = 0x40;
        public const int MAPI_NO_CACHE = 0x200;
        public const int MAPI_BEST_ACCESS = 0x10;

    }
}
