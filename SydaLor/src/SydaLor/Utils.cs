/*
 * Groups helpers for building temp file names and for running the mail parser on a file. The
 * parser runs either through a direct call to its entry point in this process or as its own
 * executable, depending on a local preference.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.Mail;

namespace SydaLor
{
    static class Utils
    {
        public static MailArchiveHelper GetMailArchiveHelper()
        {
            return new MailArchiveHelper();
        }
        /// <summary>
        /// The extension should include its dot; for '.msg' the result is tmpmail-&lt;guid&gt;.msg
        /// in the temp folder. The loop retries with a new GUID while that name exists, and the
        /// file itself is not created.
        /// </summary>
        public static string GetTempFileName(string extension)
        {
            string tmpDir = Path.GetTempPath();
            string namePrefix = "tmpmail";
            string tmpFilename = Path.Combine(tmpDir, namePrefix + "-" + Guid.NewGuid().ToString() + extension);
            while (File.Exists(tmpFilename))
            {
                tmpFilename = Path.Combine(tmpDir, namePrefix + "-" + Guid.NewGuid().ToString() + extension);
            }

            return tmpFilename;
        }

        public static void ExecuteSoMailParser(string filename)
        {
            
            if (ShouldUseSoMailparserInExternalProcess())
            {
                ExecuteSoMailParserExternalProc(filename);
                return;
            }

            ExecuteSoMailParserInProc(filename);
        }

        private static bool ShouldUseSoMailparserInExternalProcess()
        {
            return LocalPreferences.Instance.EnableSoMailparserInExternalProcess;
        }

        /// <summary>
        /// Calls the parser's Main directly, so this method returns only after the parser does.
        /// </summary>
        private static void ExecuteSoMailParserInProc(string filename)
        {
            SoMailParser.SoMailParser.Main(new string[] { filename });
        }

        /// <summary>
        /// The executable must sit in this program's startup folder. The file name is quoted as one
        /// argument, and Process.Start returns without waiting for the parser to finish.
        /// </summary>
        private static void ExecuteSoMailParserExternalProc(string filename)
        {
            string exeName = "SoMailParser.exe";
            string exePath = Application.StartupPath;
            string pathToExe = Path.Combine(exePath, exeName);

            if(!File.Exists(pathToExe))
            {
                throw new Exception($"Unable to locate '{exeName}' at: '{exePath}'.");
            }

            System.Diagnostics.Process.Start(pathToExe, $"\"{filename}\"");
        }
    }
}
