/*
 * Reports whether the current process's Windows identity is in the Administrators role, which
 * under UAC holds only for an elevated token.
 */
using System.Security.Principal;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public static class UacHelper
    {
        public static bool IsProcessElevated
        {
            get
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
        }
    }
}
