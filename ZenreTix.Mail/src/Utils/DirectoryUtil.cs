/*
 * Deletes directory trees from the bottom up and retries files when access is denied. It also
 * creates directory chains, including a temp folder for the add-in.
 */
using System;
using System.IO;
using System.Threading;

namespace ZenreTix.Mail.Utils
{
    public class DirectoryUtil
    {
        public static void Clean(string path)
        {
            Clean(new DirectoryInfo(path));
        }

        public static void Clean(DirectoryInfo directoryInfo)
        {
            if (!directoryInfo.Exists)
                return;

            // Subfolders are emptied first, so this folder can be removed at the end.
            foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
                Clean(subDirectoryInfo);
            
            foreach(var file in directoryInfo.GetFiles())
            {
                var numAttempts = 0;
                var success = false;

                while (!success)
                {
                    try
                    {
                        // Read-only files cannot be deleted, so the attribute is cleared first.
                        FileUtil.TryMakeWritable(file.FullName);
                        file.Delete();
                        success = true;
                        continue;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        if (numAttempts > 5) break;

                        // The wait grows with each try: 0–1 s, then 3–7 s, then 6–13 s, and so on.
                        // After six waits, the seventh failure gives up on that file.
                        Thread.Sleep(3000 * numAttempts + new Random().Next(1000 + 3000 * numAttempts));
                        numAttempts++;
                    }
                    catch
                    {
                        //anything else:
                        break;
                    }
                }
            }

            // The delete is not recursive, so a leftover file keeps the folder in place, and the
            // error is swallowed.
            try { directoryInfo.Delete(); }
            catch { } //SWALLOW
        }

        public static void CreateRecursive(string path)
        {
            var directoryInfo = new DirectoryInfo(path);

            if (directoryInfo.Exists)
                return;

            if (directoryInfo.Parent != null)
            {
                CreateRecursive(directoryInfo.Parent.FullName);
                directoryInfo.Create();
            }
            else
            {
                throw new InvalidOperationException("Unable to create directory which has no parent: " + path);
            }
        }

        public static string GetNiceTempPath()
        {
            // The name "ZenreTixMailLink" has no space, so this is a different folder from the
            // attachment folder built in EnvironmentUtility.
            var result = Path.Combine(Path.GetTempPath(), "ZenreTixMailLink");
            CreateRecursive(result);

            return result;
        }
    }
}
