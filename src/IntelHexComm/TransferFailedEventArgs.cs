using System;

namespace IntelHexComm
{
    /// <summary>
    /// Abbruch einer Übertragung
    /// </summary>
    public class TransferFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Fehlermeldung
        /// </summary>
        public string Text { get; private set; }

        public TransferFailedEventArgs(string _text)
        {
            Text = _text;
        }
    }
}
