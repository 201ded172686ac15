/*
 * Writes and removes the Windows registry entries for a custom URL scheme, so that opening such a
 * link starts this executable with the full link as its argument.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace SydaLor
{
    internal static class RegistryHelper
    {
        /// <summary>
        /// Writing under HKEY_CLASSES_ROOT needs rights the process may lack; CreateSubKey then
        /// throws and nothing after it runs. The empty 'URL Protocol' value is what marks the key
        /// as a URL scheme for Windows.
        /// </summary>
        public static void RegisterProtocolHandler()
        {
            var app_key = Registry.ClassesRoot.CreateSubKey("SOMail");
            if (app_key == null)
                return;
            app_key.SetValue("", "URL:SOMail Protocol", RegistryValueKind.String);
            app_key.SetValue("URL Protocol", "", RegistryValueKind.String);
            var shell_key = app_key.CreateSubKey("shell");
            if (shell_key != null)
            {
                var open_key = shell_key.CreateSubKey("open");
                if (open_key != null)
                {
                    var command_key = open_key.CreateSubKey("command");
                    if (command_key != null)
                    {
                        // The executable path and %1 are both quoted, so paths and links that
                        // contain spaces each reach the program as a single argument.
                        command_key.SetValue("", $"\"{Application.ExecutablePath}\" \"%1\"", RegistryValueKind.String);

                        command_key.Close();
                    }
                    open_key.Close();
                }
                shell_key.Close();
            }
            app_key.Close();
        }

        public static void UnRegisterProtocolHandler()
        {
            try
            {
                // Passing false means an absent key is not an error. Any other failure is only
                // shown in a message box and is not rethrown.
                Registry.ClassesRoot.DeleteSubKeyTree("SOMail", false);
            }
            catch(Exception ex)
            {
                MessageBox.Show("Could not unregister the SOMail protocol handler: " + ex.Message, "SOMail", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

    }
}
