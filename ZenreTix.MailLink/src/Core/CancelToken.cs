using System.Threading;

namespace ZenreTix.MailLink.Core
{
    public class CancelToken
    {
        //
        // Summary:
        //
        //     Notifies the caller that a Cancel is requested.
        public event CancelHandler Cancel;

        public delegate void CancelHandler();

        private bool _isCanceled;

        /// <summary>
        /// Constructor
        /// </summary>
        public CancelToken()
        {
            CancelEvent = new AutoResetEvent(false);
            _isCanceled = false;
        }

        /// <summary>
        /// Whether the user cancelled the operation
        /// </summary>
        public bool IsCanceled { get { return _isCanceled; } }


        /// <summary>
        /// Raises the cancel event
        /// </summary>
        public void RaiseCancel()
        {
            _isCanceled = true;
            CancelEvent.Set();
            if(Cancel != null)
            {
                Cancel();
            }
        }

        //
        // Summary:
        //     Gets or sets the Threading.AutoResetEvent instance used to signal a Cancel request.
        //
        // Returns:
        //     The Threading.AutoResetEvent used to signal a Cancel request.
        public AutoResetEvent CancelEvent { get; set; }
    }
}
