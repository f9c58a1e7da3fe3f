using System;

using IntelHexComm.Structures;

namespace IntelHexComm
{
    /// <summary>
    /// Erfolgreich beendete Übertragung
    /// </summary>
    public class TransferSuccessEventArgs : EventArgs
    {
        /// <summary>
        /// Anzahl geschriebener Bytes
        /// </summary>
        public int BytesWritten { get; private set; }

        /// <summary>
        /// Pointerliste des Geräts, mit der geschrieben wurde
        /// </summary>
        public PointerList PointerList { get; private set; }

        public TransferSuccessEventArgs(int _bytesWritten, PointerList _ptrList)
        {
            BytesWritten = _bytesWritten;
            PointerList = _ptrList;
        }
    }
}
