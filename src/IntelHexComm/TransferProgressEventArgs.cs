using System;

namespace IntelHexComm
{
    /// <summary>
    /// Progress of a transfer
    /// </summary>
    public class TransferProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Progress in percent
        /// </summary>
        public int Percent { get; private set; }

        /// <summary>
        /// Description of the current step
        /// </summary>
        public string Text { get; private set; }

        public TransferProgressEventArgs(int _percent, string _text)
        {
            Percent = _percent;
            Text = _text;
        }
    }
}
