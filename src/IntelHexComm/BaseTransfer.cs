using System;
using System.ComponentModel;
using System.IO;

using IntelHexCodec;
using IntelHexComm.Structures;

namespace IntelHexComm
{
    /// <summary>
    /// Basis einer Übertragung zum Gerät: DoWork läuft in einem BackgroundWorker, Fortschritt, Fehler und
    /// Erfolg werden im Thread des Event-Ziels gemeldet.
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
        /// Konstruktor
        /// </summary>
        /// <param name="_codec">Codec der Befehlsschicht</param>
        /// <param name="_eventTarget">Ziel, in dessen Thread die Events laufen (null: im Worker-Thread)</param>
        /// <param name="_stream">Stream zum Gerät, er wird nicht geschlossen</param>
        protected BaseTransfer(IhexCodec _codec, ISynchronizeInvoke _eventTarget, Stream _stream)
        {
            m_eventTarget = _eventTarget;
            m_transferHelper = new EspaProgWin.Transfer.TransferHelper(_stream);
            m_transferHelper.IhexCommandLayer.Codec = _codec;

            m_worker = new BackgroundWorker();
            m_worker.DoWork += new DoWorkEventHandler(m_worker_DoWork);
        }

        /// <summary>
        /// Befehle an das Gerät
        /// </summary>
        protected EspaProgWin.Transfer.TransferHelper TransferHelper
        {
            get { return m_transferHelper; }
        }

        /// <summary>
        /// Die eigentliche Übertragung, läuft im Worker-Thread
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
