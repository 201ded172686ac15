/*
 * Saves and restores a WPF window's position and size, where -1.0 means no stored value.
 */
using System.Windows;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Client.LocalSettings
{
    public class WindowSettings
    {
        [DefaultValue(-1.0)]
        public double XPos { get; set; }

        [DefaultValue(-1.0)]
        public double YPos { get; set; }

        [DefaultValue(-1.0)]
        public double Width { get; set; }

        [DefaultValue(-1.0)]
        public double Height { get; set; }
      
        public void ApplyTo(Window window)
        {
            // A size of -1.0 leaves the window's own size in place.
            if (Width != -1.0)
                window.Width = Width;

            if (Height != -1.0)
               window.Height = Height;

            // Centering needs both coordinates at -1.0; with XPos -1.0 and YPos 200, Left becomes
            // -1 and Top becomes 200.
            if (XPos == -1.0 && YPos == -1.0)
            {
                Log.Trace("Applying centered positioning.");
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                Log.Trace("Applying saved positioning.");
                window.Left = XPos;
                window.Top = YPos;
            }

            Log.Trace($"Applied positioning - Left: {window.Left}, Top: {window.Top}, Width: {window.Width}, Height: {window.Height}.");
        }

        /// <summary>
        /// Captures the current bounds, which replace the -1.0 defaults the next time the
        /// preferences are saved.
        /// </summary>
        public void GetFrom(Window window)
        {
            XPos = window.Left;
            YPos = window.Top;
            Width = window.Width;
            Height = window.Height;
        }

        /// <summary>
        /// The same test ApplyTo uses to choose centering.
        /// </summary>
        public bool HasCenterPosition { get { return XPos == -1.0 && YPos == -1.0; } }
    }
}
