/*
 * Bridges images between Windows Forms, WPF and COM. ConvertImage turns a System.Drawing.Image
 * into the IPictureDisp that Office controls accept. IconProvider asks the shell for a file's
 * small icon and returns it as a WPF ImageSource, logging failures and returning null.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZenreTix.Mail;

namespace ZenreTix.Ribbon.Outlook
{
    /// <summary>
    ///  Allows converting Imaging.Image into a stdole.IPictureDisp COM object
    /// </summary>
    public sealed class ConvertImage : AxHost
    {
        /// <summary>
        /// The constructor is private because only the static Convert is used; deriving from AxHost
        /// is what gives access to the protected GetIPictureDispFromPicture.
        /// </summary>
        private ConvertImage()
            : base(null)
        {
        }

        public static stdole.IPictureDisp Convert(System.Drawing.Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }

    }

    public static class IconProvider
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern nint SHGetFileInfo(string pszPath,
          int dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo,
          int uFlags);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public nint hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        private const int MAX_PATH = 255;
        /// <summary>
        /// With this flag the shell chooses the icon from the name alone, so the file need not
        /// exist.
        /// </summary>
        private const int SHGFI_USEFILEATTRIBUTES = 0x000000010;
        private const int SHGFI_SMALLICON = 0x000000001;
        private const int SHGFI_ICON = 0x000000100;

        [DllImport("User32.dll")]
        public static extern int DestroyIcon(nint hIcon);

        public static ImageSource GetImageSourceForFile(string fileName)
        {
            ImageSource imageSource = null;

            if (string.IsNullOrEmpty(fileName))
            {
                // Only a null or empty name throws; every other failure is logged below and yields
                // null.
                throw new System.ArgumentException("Cannot get icon for null or empty filename.");
            }

            try
            {
                imageSource = GetImageSourceForFileImpl(fileName);
            }
            catch (System.Exception ex)
            {
                Log.TraceError(string.Format("Error getting image for file \"{0}\": {1}", fileName, ex));
            }

            return imageSource;
        }

        private static ImageSource GetImageSourceForFileImpl(string fileName)
        {
            ImageSource imageSource = null;

            // Marshal.SizeOf supplies the native size of the struct, which the call expects as
            // cbFileInfo.
            SHFILEINFO shFileInfo = new SHFILEINFO();
            SHGetFileInfo(
                fileName,
                0,
                ref shFileInfo,
                Marshal.SizeOf(shFileInfo),
                SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES
            );

            // A zero handle, returned when the shell finds no icon, leaves the result null.
            if (shFileInfo.hIcon != System.IntPtr.Zero)
            {
                using Icon icon = (Icon)System.Drawing.Icon.FromHandle(shFileInfo.hIcon).Clone();
                // The shell's handle is destroyed right after cloning. The clone, disposed when
                // the using scope ends, supplies the handle for the bitmap.
                DestroyIcon(shFileInfo.hIcon);
                imageSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }

            return imageSource;
        }
    }
}
