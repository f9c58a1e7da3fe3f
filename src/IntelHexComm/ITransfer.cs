/*
 * Runs an Intel Hex file transfer that can be cancelled and closed, and reports progress, failure
 * and success through events that each carry their own argument type.
 */
using System;

namespace IntelHexComm {

    /// <summary>
    /// Interface for Intel Hex file transfer.
    /// </summary>
    public interface ITransfer {
        void Transfer();
        void CancelTransfer();
        void Close();

        event EventHandler<TransferProgressEventArgs> TransferProgress;
        event EventHandler<TransferFailedEventArgs> TransferFailed;
        event EventHandler<TransferSuccessEventArgs> TransferSuccess;
    }
}
