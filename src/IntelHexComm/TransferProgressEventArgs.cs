using System;

namespace IntelHexComm
{
    /// <summary>
    /// Fortschritt einer Übertragung
    /// </summary>
    public class TransferProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Fortschritt in Prozent
        /// </summary>
        public int Percent { get; private set; }

        /// <summary>
        /// Beschreibung des laufenden Schritts
        /// </summary>
        public string Text { get; private set; }

        public TransferProgressEventArgs(int _percent, string _text)
        {
            Percent = _percent;
            Text = _text;
        }
    }
}
