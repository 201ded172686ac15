/*
 * Works out whether the mail client's executable is 32- or 64-bit, either by reading the machine
 * field of its PE header or by comparing its install path with the 32- and 64-bit Program Files
 * folders. The folder getters resolve those two roots for the path checks, and
 * Get64BitProgramFiles falls back to the ProgramW6432 environment variable when both special
 * folders resolve to the same path.
 */
using System;
using System.IO;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.Mail.Utils.IO;

namespace ZenreTix.MailLink.Outlook
{

    public static class BitnessUtil
    {

        /// <summary>
        /// Unknown covers a null or missing file, unreadable headers and any machine type other
        /// than x86 and x64.
        /// </summary>
        public enum FileBitness
        {
            Bit32 = 0,
            Bit64 = 1,
            Unknown = 2
        }

        //Raw Executable Checking using the Portable Executable (PE).
        public static FileBitness GetExeFileBitness(string filePath)
        {
            try
            {
                if (filePath != null && System.IO.File.Exists(filePath))
                {
                    // Only the first 4096 bytes are read; a PE header offset pointing past that
                    // range makes the lookup below throw, and the catch turns that into Unknown.
                    byte[] data = new byte[4096];

                    using (Stream s = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        s.Read(data, 0, 4096);
                    }
                    // dos header is 64 bytes, last element, long (4 bytes) is the address of the PE header
                    int PE_HEADER_ADDR = BitConverter.ToInt32(data, 0x3c); // stored at byte offset 60 (0x3c)

                    // The machine field sits 4 bytes after the header start, right after the
                    // four-byte PE signature.
                    int machineUint = BitConverter.ToUInt16(data, PE_HEADER_ADDR + 4);

                    switch (machineUint)
                    {
                        // 0x14c is the PE machine type for x86 and 0x8664 the one for x64.
                        case 0x14c:
                            return FileBitness.Bit32;

                        case 0x8664:
                            return FileBitness.Bit64;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.TraceError("Error trying to determine Outlook bitness from PE headers", ex);
            }
            return FileBitness.Unknown;
        }

        /// <summary>
        /// Case-insensitive prefix match, e.g. "c:\program files (x86)\office\outlook.exe" against
        /// "C:\Program Files (x86)" gives true.
        /// </summary>
        public static Boolean Is32BitProgramFilesFolder(string outlookPath, string pf32, string pf64)
        {
            var is32BitProgramFilesFolder = outlookPath.StartsWith(pf32, StringComparison.InvariantCultureIgnoreCase);

            return is32BitProgramFilesFolder;
        }

        public static Boolean Is64BitProgramFilesFolder(string outlookPath, string pf32, string pf64)
        {
            // The 32-bit test must come first because the 32-bit folder name starts with the
            // 64-bit one: "C:\Program Files (x86)\..." also starts with "C:\Program Files", so
            // without it both checks would answer true.
            var is64BitProgramFilesFolder =
                !Is32BitProgramFilesFolder(outlookPath, pf32, pf64)
                && outlookPath.StartsWith(pf64, StringComparison.InvariantCultureIgnoreCase);

            return is64BitProgramFilesFolder;
        }

        public static String Get32BitProgramFiles()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        }

        public static String Get64BitProgramFiles()
        {
            var pf64 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            var pf32 = Get32BitProgramFiles();

            if (pf64 != pf32)
                return pf64;
            else // given a 32bit process, ProgramFiles is the 32-bit Program files folder, not the 64bit...
                return Environment.GetEnvironmentVariable("ProgramW6432");
        }



    }
}
