/*
 * Provides a folder under the user's temp path for saved attachments. It chooses a file name in
 * that folder that does not yet exist, built from a subject or from the server's file name with
 * invalid file-name characters removed.
 */
using System;
using System.IO;
using System.Linq;

namespace ZenreTix.Mail.Utils
{
    public static class EnvironmentUtility
    {
        public static string GetAttachmentFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ZenreTix MailLink");
            EnsurePathComponents(folder);
            return folder;
        }

        private static void EnsurePathComponents(string targetPath)
        {
            // Splits on backslashes only and checks every prefix, creating each one that is
            // missing. For "C:\Temp\ZenreTix MailLink" it checks "C:", then "C:\Temp", then the
            // full path.
            var pathComponents = targetPath.Split(new[] { '\\' });
            var cumulativePaths = new string[pathComponents.Length];

            for (var componentIndex = 0; componentIndex < pathComponents.Length; componentIndex++)
            {
                cumulativePaths[componentIndex] = string.Join("\\", pathComponents.Take(componentIndex + 1).ToArray());
            }

            foreach (var cumulativePath in cumulativePaths)
            {
                if (!Directory.Exists(cumulativePath))
                {
                    Directory.CreateDirectory(cumulativePath);
                }
            }

        }

        public static string GetTargetFileName(string targetPath, string serverFileName, string subject)
        {
            if (string.IsNullOrWhiteSpace(targetPath))
            {
                throw new ArgumentNullException("targetPath");
            }
            if (!Directory.Exists(targetPath))
            {
                throw new DirectoryNotFoundException("Directory '" + targetPath + "' not found!");
            }

            if (string.IsNullOrWhiteSpace(serverFileName))
            {
                throw new ArgumentNullException("serverFileName");
            }

            var fileExtension = Path.GetExtension(serverFileName);
            // The subject wins over the server name, but the extension always comes from the
            // server name. For example, "scan.pdf" with the subject "Q3: plan" gives "Q3
            // plan.pdf".
            var baseName = CleanFileName(string.IsNullOrWhiteSpace(subject) ? Path.GetFileNameWithoutExtension(serverFileName) : subject);

            var targetFileName = baseName + fileExtension;
            var targetFilePathname = Path.Combine(targetPath, targetFileName);

            if (!File.Exists(targetFilePathname))
            {
                //The subject-based filename is unused - use it
                return targetFilePathname;
            }

            //Append (#) to filename
            var appendNumber = 2;
            // Numbering starts at 2: if "Report.pdf" exists, "Report (2).pdf" is tried, then
            // "Report (3).pdf", until a free name is found. The name is only checked here, never
            // created.
            var baseFilePathname = targetFilePathname;
            var baseTargetFilename = baseName;
            while (File.Exists(baseFilePathname))
            {
                var targetFilename = string.Format("{0} ({1}){2}", baseTargetFilename, appendNumber, fileExtension);
                baseFilePathname = Path.Combine(targetPath, targetFilename);
                appendNumber++;
            }

            return baseFilePathname;
        }

        public static string CleanFileName(string baseName)
        {
            if (string.IsNullOrWhiteSpace(baseName))
            {
                throw new ArgumentNullException("baseName");
            }

            //Clean up filename
            var invalidChars = Path.GetInvalidFileNameChars();
            // Path separators are among the invalid characters, so "a/b" becomes "ab". A name made
            // only of invalid characters comes back empty.
            var cleanFilename = baseName;
            foreach (var character in invalidChars)
            {
                var characterString = character.ToString();
                cleanFilename = cleanFilename.Replace(characterString, string.Empty);
            }

            return cleanFilename;
        }


    }
}
