using System;

using IntelHexComm.Structures;

namespace IntelHexComm
{
    /// <summary>
    /// Transfer finished successfully
    /// </summary>
    public class TransferSuccessEventArgs : EventArgs
    {
        /// <summary>
        /// Number of bytes written
        /// </summary>
        public int BytesWritten { get; private set; }

        /// <summary>
        /// Pointer list of the device the data were written with
        /// </summary>
        public PointerList PointerList { get; private set; }

        public TransferSuccessEventArgs(int _bytesWritten, PointerList _ptrList)
        {
            BytesWritten = _bytesWritten;
            PointerList = _ptrList;
        }
    }
}
