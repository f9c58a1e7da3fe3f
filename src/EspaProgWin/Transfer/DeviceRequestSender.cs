/*
 * Runs a background loop that waits for the USB connection, wraps its stream in a TransferHelper,
 * starts communication, and then repeatedly sends the current Request and stores a trimmed copy of
 * each reply. Callers on other threads set Request and Timeout and read LastResponse through
 * lock-guarded properties, while the worker reads them once per pass. A set request is resent
 * every pass until StopDataRequest clears it. Close only asks for cancellation, so the loop exits
 * after its current sleep and step.
 */
using System;
using System.ComponentModel;
using System.Threading;
using IntelHexCodec;

namespace EspaProgWin.Transfer
{
	/// <summary>
	/// Use as a singleton, generates device connection events, issues 
	/// <c>TransferHelper</c> commands to remote device
	/// </summary>
	public class DeviceRequestSender : EspaProgWin.Support.IUsbDeviceRequest
	{
		/// <summary>
		/// Moves from Closed to Connected on USB connect, to Started when startup succeeds, and
		/// back to Closed when a send fails.
		/// </summary>
		private enum WorkerState
		{
			Closed,
			Connected,
			Started,
		}

		#region Member variables
		private EspaProgWin.USBCS.USBConnectionManagement m_usbConnection;
		private BackgroundWorker m_worker;
		

		/// <summary>
		/// Guards Request, Timeout and LastResponse, which the caller and the worker thread share.
		/// </summary>
		private object m_sync = new object();
		private IhexRecord m_request;
		private int m_timeout;
		private byte[] m_lastResponse;
		#endregion

		#region Members used between threads
		public IhexRecord Request
		{
			get { lock (m_sync) { return m_request; } }
			set { lock (m_sync) { m_request = value; } }
		}
		public int Timeout
		{
			get { lock (m_sync) { return m_timeout; } }
			set { lock (m_sync) { m_timeout = value; } }
		}
		public byte[] LastResponse
		{
			get { lock (m_sync) { return m_lastResponse; } }
			set { lock (m_sync) { m_lastResponse = value; } }
		}
		#endregion

		public DeviceRequestSender(EspaProgWin.USBCS.USBConnectionManagement usbConnection)
		{
			m_usbConnection = usbConnection;

			m_timeout = 1000;

			m_worker = new BackgroundWorker();
			m_worker.WorkerSupportsCancellation = true;
			m_worker.DoWork += new DoWorkEventHandler(m_worker_DoWork);
			// The loop starts polling at once, before any request exists.
			m_worker.RunWorkerAsync();
		}

		public void Close()
		{
			m_worker.CancelAsync();
		}

		#region IUsbDeviceRequest Members
		public void SendDataRequest(IhexRecord request)
		{
			Request = request;
		}

		/// <summary>
		/// This timeout becomes the worker's pause between passes and stays in effect for later
		/// requests.
		/// </summary>
		public void SendDataRequest(IhexRecord request, Int32 timeout)
		{
			Timeout = timeout;
			Request = request;
		}

		public byte[] GetLastResponse()
		{
			return LastResponse;
		}

		public void StopDataRequest()
		{
			Request = null;
		}
		#endregion

		private void m_worker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
			WorkerState workerState = WorkerState.Closed;
			TransferHelper transfer = null;
			IhexRecord request = null;

			
			while( !worker.CancellationPending )
			{
				// With the default 1000, each state step runs at most once a second.
				Thread.Sleep(Timeout);

				switch(workerState)
				{
					case WorkerState.Closed:
						if (m_usbConnection.IsConnected())
						{
							transfer = new TransferHelper(m_usbConnection.UsbStream);
							workerState = WorkerState.Connected;
						}
						break;

					case WorkerState.Connected:
						if (transfer.StartupCommunication())
							workerState = WorkerState.Started;
						break;

					case WorkerState.Started:
						// Read once into a local so that the null check and the send use the same
						// record even if another thread clears it.
						request = Request;
						if (request != null)
						{
							byte[] data = new byte[256];
							int dataLength;

							if (transfer.IhexCommandLayer.SendCommandReceiveData(request, data, out dataLength))
							{
								// success
								byte[] copy = new byte[dataLength];
								// A new array sized to the reply, for example 10 of the 256 bytes,
								// so an array a caller already holds is never overwritten.
								Buffer.BlockCopy(data, 0, copy, 0, dataLength);
								LastResponse = copy;
							}
							else
							{
								// Lost connection detected by Ihex-Comm
								workerState = WorkerState.Closed;
							}
						}
						break;

					default:
						workerState = WorkerState.Closed;
						break;
				}
			}
		}

	}
}
