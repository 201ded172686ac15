/*
 * Clears the read-only flag on files before deletion and makes random name suffixes for temporary
 * copies.
 */
using System;
using System.IO;


namespace ZenreTix.Mail.Utils
{
    public static class FileUtil
    {
        public static void TryMakeWritable(String fileName)
        {
            try
            {
                // A missing file throws FileNotFoundException here, and it is not caught; only
                // permission errors are swallowed.
                FileAttributes attributes = File.GetAttributes(fileName);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    FileAttributes newAttributes = attributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(fileName, newAttributes);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                //NTFS permission issue, unclear how to handle. User needs to change file permissions.
            }
        }

        private static readonly Random rand = new Random();

        public static string GetTempFilename()
        {
            lock (rand)
            {
                // Gives three random numbers joined by dashes, such as "412-7-903". Nothing checks
                // that the name is unused.
                return Convert.ToInt32(rand.Next(0, 666)) + "-" + Convert.ToInt32(rand.Next(0, 123)) + "-" + Convert.ToInt32(rand.Next(0, 999));
            }
        }

        public static string GetTempFilenameFor(string fileName)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            string temp = GetTempFilename();
            // "report.pdf" becomes "report412-7-903.pdf". Any directory part of the input is
            // dropped.
            return name + temp + extension;
        }   
    }
}
