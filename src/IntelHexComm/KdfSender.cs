/*
 * Sends a byte buffer to a device over a stream as one ordered sequence inside DoWork. It starts
 * communication, reads the device pointer list, checks the buffer size against the maximum the
 * list allows, deletes the data pointer, erases the flash area, writes the data and finally sends
 * a cold start. Each step uses the TransferHelper from the base transfer. If any step fails, it
 * fires a failure event and returns, so no later step runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using IntelHexCodec;
using IntelHexComm.Structures;

namespace IntelHexComm
{
    public class KdfSender : BaseTransfer
    {
        private byte[] m_dataToTransfer;
        public byte[] DataToTransfer
        {
            get { return m_dataToTransfer; }
            set { m_dataToTransfer = value; }
        }

        /// <summary>
        /// The buffer is only stored here, and null is accepted; the null check happens when DoWork
        /// runs.
        /// </summary>
        public KdfSender(byte[] _data, ISynchronizeInvoke _eventTarget, Stream _communicationStream)
            : base(new IhexCodec(new Encoder(), new Decoder()), _eventTarget, _communicationStream)
        {
            m_dataToTransfer = _data;
        }

        protected override void DoWork(DoWorkEventArgs e)
        {
            EspaProgWin.Transfer.TransferHelper th = TransferHelper;
            // A missing buffer throws instead of firing a failure event, unlike every later step.
            if (m_dataToTransfer == null)
            {
                throw new Exception("The data buffer provided is not valid!");
            }

            FireTransferProgress(0, EspaProgWin.MainWindow._Text("Starte die Kommunikation"));
            if (!th.StartupCommunication())
            {
                FireTransferFailed("Fehler beim Senden von SOC!");
                return;
            }

            // get ptr list
            FireTransferProgress(0, EspaProgWin.MainWindow._Text("Lese Pointerliste..."));
            PointerList ptrList;
            if (!th.ReadPtrList(out ptrList))
            {
                FireTransferFailed(EspaProgWin.MainWindow._Text("Fehler beim Lesen der Pointerliste!"));
                return;
            }

            int kdMaxLen = 0;
            // Converts the maximum to bytes: a KDMaxLen of 64 with the KByte type gives 65536, and
            // otherwise the raw value is used as bytes.
            if (ptrList.KDMaxLenType == (byte)KDFMaxLenType.KByte)
                kdMaxLen = ptrList.KDMaxLen * 1024;
            else
                kdMaxLen = ptrList.KDMaxLen;
            if (kdMaxLen < m_dataToTransfer.Length)
            {
                // For 1536 bytes against a 1024-byte maximum, the size part reads "(1.5 / 1
                // KBytes)", since the maximum uses integer division.
                FireTransferFailed(EspaProgWin.MainWindow._Text("Kundendaten sind zu groß")+string.Format(" ({0:.0} / {1} KBytes)", m_dataToTransfer.Length / 1024.0f, kdMaxLen / 1024));
                return;
            } 

            // delete kd pointer
            if (!th.SendDeleteKdfPointerCommand())
            {
                FireTransferFailed(EspaProgWin.MainWindow._Text("Fehler beim Löschen des Zugriffs auf die Kundendaten!"));
                return;
            }

            // clear kd flash
            if (!th.ClearFlashPages(ptrList.KDWriteAdr, kdMaxLen))
            {
                FireTransferFailed(EspaProgWin.MainWindow._Text("Fehler beim Löschen der Flash-Seiten!"));
                return;
            }

            // send kd
            int countBytesWritten = 0;
            if (!th.SendData(ptrList.KDWriteAdr, ptrList.KDWriteSel, m_dataToTransfer, out countBytesWritten))
            {
                FireTransferFailed(EspaProgWin.MainWindow._Text("Fehler beim Schreiben der Kundendaten!"));
                return;
            }

            // cold start
            FireTransferProgress(100, EspaProgWin.MainWindow._Text("Beende die Kommunikation"));
            // The cold-start result is ignored, so success is reported whatever it returns.
            th.SendKaltstartCommand();

            // yeah all done
            FireTransferSuccess(countBytesWritten, ptrList);
        }
    }
}
