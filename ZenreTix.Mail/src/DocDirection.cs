using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    /// <summary>
    /// Represents the document direction.
    /// </summary>
    [ComVisible(true)]
    [Guid("D8CF649C-8A07-4f0f-A29B-0A7BE8030C2E")]
    public enum DocDirection
    {
        /// <summary>
        /// Unknown direction.
        /// </summary>
        kUnknown = 0,

        /// <summary>
        /// Incoming document direction.
        /// </summary>
        kIncoming = 1,

        /// <summary>
        /// Outgoing document direction.
        /// </summary>
        kOutgoing = 2,

        // The names the parts use for the same directions.
        INCOMING = kIncoming, DOCIN = kIncoming, IN = kIncoming,
        OUTGOING = kOutgoing, DOCOUT = kOutgoing, Outgoing = kOutgoing
    }
}
