using System;

namespace IntelHexComm
{
    /// <summary>
    /// Transfer failed
    /// </summary>
    public class TransferFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Error message
        /// </summary>
        public string Text { get; private set; }

        public TransferFailedEventArgs(string _text)
        {
            Text = _text;
        }
    }
}
