// The protocol handler's small progress window (written for this repo: it was not in it).
// Non-modal, no message loop of its own: every change repaints at once.
using System.Drawing;
using System.Windows.Forms;

namespace SydaLor
{
    /// <summary>
    /// A fixed-size dialog, centred on screen and kept out of the taskbar, that shows two text
    /// lines above a progress bar. The bar stays hidden until ShowProgress turns it on. Every
    /// setter and UpdateProgress ends in Refresh, so each change paints at once even though nothing
    /// pumps messages between calls.
    /// </summary>
    public class ProgressWindow : Form
    {
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly Label _description2 = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Top, Visible = false };

        public ProgressWindow()
        {
            Text = "ZenreTix Mail Link";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 80);
            ShowInTaskbar = false;
            Controls.Add(_progress);
            Controls.Add(_description2);
            Controls.Add(_description);
        }

        public string Description
        {
            set { _description.Text = value; Refresh(); }
        }

        public string Description2
        {
            set { _description2.Text = value; Refresh(); }
        }

        public bool ShowProgress
        {
            set { _progress.Visible = value; Refresh(); }
        }

        public void UpdateProgress(int current, int total)
        {
            // Maximum is kept at least 1 and the value is clamped into 0..Maximum. So
            // UpdateProgress(7, 5) shows a full bar, and a total of 0 gives Maximum 1 without
            // throwing.
            _progress.Maximum = total > 0 ? total : 1;
            _progress.Value = current < 0 ? 0 : (current > _progress.Maximum ? _progress.Maximum : current);
            Refresh();
        }
    }
}
