/*
 * Holds the attachments shown for picking and the dialog's OK and Cancel commands, all assigned
 * from outside. Only AttachmentItem.IsSelected raises a change, so a check box can follow the
 * selection while the other item data stays fixed. The Attachments setter raises nothing, so a
 * list assigned after the view has bound is not picked up.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ZenreTix.Mail;
using System.Windows.Media;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class AttachmentSelectionViewModel : CommonViewModel
    {
        public AttachmentSelectionViewModel()
        {
            _helpPage = HelpPage.SelectAttachmentDialog;
        }

        public IList<AttachmentItem> Attachments { get; set; }

        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// One row of the picker: display data for the file, plus the mail attachment object it
        /// stands for in AttachmentObject.
        /// </summary>
        public class AttachmentItem : INotifyPropertyChanged
        {
            private bool _isSelected;

            public string FileName { get; set; }
            public string DisplaySize { get; set; }
            public long FileSize { get; set; }
            public ImageSource IconImage { get; set; }

            /// <summary>
            /// The only member that notifies; the setter raises even when the value doesn't change.
            /// </summary>
            public bool IsSelected
            {
                get { return _isSelected; }
                set { _isSelected = value; OnPropertyChanged("IsSelected"); }
            }

            public ISoAttachmentItem AttachmentObject { get; set; }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Copies nothing; it invokes the handlers attached at the time of the call, and does
            /// nothing when none are attached.
            /// </summary>
            private void OnPropertyChanged(string propName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }
            #endregion
        }
    }
}
