using System;
using System.ComponentModel;
using System.IO;

using IntelHexCodec;
using IntelHexComm.Structures;

namespace IntelHexComm
{
    /// <summary>
    /// Base of a transfer to the device: DoWork runs in a BackgroundWorker, progress, failure and
    /// success are reported in the thread of the event target.
    /// </summary>
    public abstract class BaseTransfer : ITransfer
    {
        private ISynchronizeInvoke m_eventTarget;
        private BackgroundWorker m_worker;
        private EspaProgWin.Transfer.TransferHelper m_transferHelper;

        public event EventHandler<TransferProgressEventArgs> TransferProgress;
        public event EventHandler<TransferFailedEventArgs> TransferFailed;
        public event EventHandler<TransferSuccessEventArgs> TransferSuccess;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_codec">Codec of the command layer</param>
        /// <param name="_eventTarget">Target in whose thread the events run (null: in the worker thread)</param>
        /// <param name="_stream">Stream to the device, it is not closed</param>
        protected BaseTransfer(IhexCodec _codec, ISynchronizeInvoke _eventTarget, Stream _stream)
        {
            m_eventTarget = _eventTarget;
            m_transferHelper = new EspaProgWin.Transfer.TransferHelper(_stream);
            m_transferHelper.IhexCommandLayer.Codec = _codec;

            m_worker = new BackgroundWorker();
            m_worker.DoWork += new DoWorkEventHandler(m_worker_DoWork);
        }

        /// <summary>
        /// Commands to the device
        /// </summary>
        protected EspaProgWin.Transfer.TransferHelper TransferHelper
        {
            get { return m_transferHelper; }
        }

        /// <summary>
        /// The transfer itself, runs in the worker thread
        /// </summary>
        protected abstract void DoWork(DoWorkEventArgs e);

        #region ITransfer Members

        public void Transfer()
        {
            m_worker.RunWorkerAsync();
        }

        public void CancelTransfer()
        {
            m_transferHelper.IhexCommandLayer.Abort();
        }

        public void Close()
        {
            m_transferHelper.Close();
            m_worker.Dispose();
        }

        #endregion

        private void m_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                DoWork(e);
            }
            catch (Exception ex)
            {
                FireTransferFailed(ex.Message);
            }
        }

        protected void FireTransferProgress(int _percent, string _text)
        {
            fire(TransferProgress, new TransferProgressEventArgs(_percent, _text));
        }

        protected void FireTransferFailed(string _text)
        {
            fire(TransferFailed, new TransferFailedEventArgs(_text));
        }

        protected void FireTransferSuccess(int _bytesWritten, PointerList _ptrList)
        {
            fire(TransferSuccess, new TransferSuccessEventArgs(_bytesWritten, _ptrList));
        }

        private void fire<T>(EventHandler<T> _handler, T _args) where T : EventArgs
        {
            if (_handler == null)
                return;
            if (m_eventTarget != null && m_eventTarget.InvokeRequired)
                m_eventTarget.BeginInvoke(_handler, new object[] { this, _args });
            else
                _handler(this, _args);
        }
    }
}
