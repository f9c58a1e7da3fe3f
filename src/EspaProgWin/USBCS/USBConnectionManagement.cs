using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using USBCS;
using System.IO;

namespace EspaProgWin.USBCS
{
	/// <summary>
	/// Report, that the device info was requested by the USB communication thread
	/// </summary>
	public class ReadDeviceInfoEventArgs : EventArgs
	{
		/// <summary>
		/// USB stream to send 000H-command to. Do not close the stream!
		/// </summary>
		public Stream UsbStream { get; private set; }
		/// <summary>
		/// Use this property to store the device information object
		/// </summary>
		public object VersionInfo { get; set; }

		/// <summary>
		/// Create event argument object
		/// </summary>
		/// <param name="_usbStream">Stream for USB commuinication</param>
		/// <param name="_info">Optional device information object to initialize with</param>
		public ReadDeviceInfoEventArgs(Stream _usbStream, object _info)
		{
			UsbStream = _usbStream;
			VersionInfo = _info;
		}
	}

	/// <summary>
	/// Running an USB communication thread with connection managemeant. 
	/// Events arise when USB plugged in or devic lost
	/// </summary>
	public class USBConnectionManagement : IDisposable
	{
		#region Workerthread stuff and threadsafe communication members
		/// <summary>
		/// One queued request for the worker thread, with an optional target device.
		/// </summary>
		private class WorkerEventInfo
		{
			public WorkerEvent WorkerEvent { get; set; }
			public UsbDeviceInfo DeviceInfo { get; set; }
		}

		/// <summary>
		/// State shared between the worker thread and callers. Every access goes through
		/// lock(m_exchange).
		/// </summary>
		private class ExchangeInfo
		{
			public int checkTimeout;
			public Stream usbStream;
			public UsbDeviceInfo connectedDevice;
			public List<UsbDeviceInfo> deviceList;
			public WorkerState workerState;
			public Queue<WorkerEventInfo> eventQue;
			public List<string> supportedDescriptions;

			public ExchangeInfo()
			{
				// Milliseconds the worker waits before an idle poll.
				checkTimeout = 1000;
				usbStream = null;
				workerState = WorkerState.Closed;

				eventQue = new Queue<WorkerEventInfo>();

				connectedDevice = null;
				deviceList = new List<UsbDeviceInfo>();
				supportedDescriptions = new List<string>();
			}

		}

		#region Thread managant stuff
		private BackgroundWorker m_usbWorker;
		private AutoResetEvent m_workerEvent;
		private ManualResetEvent m_closeEvent;
		private FtdiUsbSerialClient m_usbClient;

		private ExchangeInfo m_exchange;
		#endregion

		#region Thread safe communication members
		/// <summary>
		/// Time between checks for device lost
		/// </summary>
		public int CheckTimeout
		{
			get { lock (m_exchange) { return m_exchange.checkTimeout; } }
			set { lock (m_exchange) { m_exchange.checkTimeout = value; } }
		}
		/// <summary>
		/// Valid, accessable stream to send commands, is <c>null</c> when device is closed
		/// </summary>
		public Stream UsbStream
		{
			get { lock (m_exchange) { return m_exchange.usbStream; } }
			private set { lock (m_exchange) { m_exchange.usbStream = value; } }
		}
		/// <summary>
		/// Workthread state
		/// </summary>
		public WorkerState WorkingState
		{
			get { lock (m_exchange) { return m_exchange.workerState; } }
			private set { lock (m_exchange) { m_exchange.workerState = value; } }
		}
		/// <summary>
		/// Supported USB devices connection is possible to
		/// </summary>
		public List<UsbDeviceInfo> DeviceList
		{
			// The stored list itself is returned. Writers replace it wholesale instead of mutating
			// it, so a list a caller already holds does not change.
			get { lock (m_exchange) { return m_exchange.deviceList; } }
			private set { lock (m_exchange) { m_exchange.deviceList = value; } }
		}
		/// <summary>
		/// Device is connected when not <c>null</c>, contains all device information when connection is established
		/// </summary>
		public UsbDeviceInfo ConnectedDevice
		{
			get { lock (m_exchange) { return m_exchange.connectedDevice; } }
			private set { lock (m_exchange) { m_exchange.connectedDevice = value; } }
		}
		/// <summary>
		/// Retrieve a thread safe copy of the supported device description list
		/// </summary>
		/// <returns>List of strings, safe to use from outside the thread</returns>
		public List<string> GetSupportedDescriptions()
		{
			lock (m_exchange)
			{
				// A copy, so callers can iterate without holding the lock.
				return new List<string>(m_exchange.supportedDescriptions);
			}
		}
		/// <summary>
		/// Add a device description to the accepted list
		/// </summary>
		/// <param name="_description">Description to add accepting</param>
		public void AddSupportedDescription(string _description)
		{
			lock (m_exchange)
			{
				m_exchange.supportedDescriptions.Add(_description);
			}
		}
		#endregion

		private enum WorkerEvent
		{
			invalid,
			connect,		/// Connect to specified device, close already connected
			close,			/// Close connection to specified device
			lost,			/// Device is not connected anymore
			closed,			/// Device connection closed after lost connection
			trigger,		/// Check next state for the device connection, device removed and connected without event
			check,			/// Check for new device in USB connection or device lost
			info,			/// Request reread of device info
		}
		public enum WorkerState
		{
			Closed,			/// No device is connected
			Connect,		/// Going to connect, when CheckTimeout elapsed
			ReadInfo,		/// Going to read devcie info, when CheckTimeout elapsed
			Connected,		/// Connection to a sipcial device is established and the device info is assigned
			NotConnectable,	/// Connection to a supported device is established, but ReadInfo returns no info object
			Close,			/// Going to close device connection, when odevice becomes ready, after CheckTimeout elapsed
		}
		#endregion

		#region Public members
		public USBConnectionManagement()
		{
			// The worker starts at once. All events are raised from its thread-pool thread, and
			// the first ones may fire before a caller subscribes.
			m_workerEvent = new AutoResetEvent(false);
			m_closeEvent = new ManualResetEvent(false);
			m_usbClient = null;
			m_exchange = new ExchangeInfo();

			m_usbWorker = new BackgroundWorker();
			m_usbWorker.WorkerSupportsCancellation = true;
			m_usbWorker.DoWork += new DoWorkEventHandler(m_usbWorker_DoWork);
			m_usbWorker.RunWorkerAsync();
		}

		#region IDisposable Members
		public void Dispose()
		{
			Close();
		}
		#endregion

		#region Connection managament
		/// <summary>
		/// <c>true</c> when device turned to "Connected" state
		/// </summary>
		/// <returns><c>true</c> when device is connected</returns>
		public bool IsConnected()
		{
			return WorkingState == WorkerState.Connected;
		}
		/// <summary>
		/// Request connection to a device, the previously connected device gets closed automatically
		/// </summary>
		/// <param name="_device">Device descriptor, it is removed from the device list</param>
		public void ConnectDevice(UsbDeviceInfo _device)
		{
			// Only queued; the connection is made later on the worker thread.
			SignalEvent(WorkerEvent.connect, _device);
		}
		/// <summary>
		/// Does not close connection but requests reread of device info
		/// </summary>
		public void UpdateDeviceInfo()
		{
			SignalEvent(WorkerEvent.info, null);
		}
		/// <summary>
		/// Close connection to the currently connected device
		/// </summary>
		public void CloseDevice()
		{
			SignalEvent(WorkerEvent.close, null);
		}
		/// <summary>
		/// Close conmmuncation thread and takedown all
		/// </summary>
		public void Close()
		{
			// WaitAny reports the lowest signaled index first, so the close event wins over queued
			// events. The worker then closes any open device itself and returns.
			CloseDevice();

			m_closeEvent.Set();
			m_usbWorker.CancelAsync();
		}
		#endregion 

		#region Events
		/// <summary>
		/// Communication thread stae has changed, new state is in WorkingState
		/// </summary>
		public event EventHandler WorkingStateChanged;
		protected void OnWorkingStateChanged()
		{
			if (WorkingStateChanged != null)
				WorkingStateChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// The list of supported, not connected devices has changed
		/// </summary>
		public event EventHandler DeviceListChanged;
		protected void OnDeviceListChanged()
		{
			if (DeviceListChanged != null)
				DeviceListChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// <c>WorkingState</c> is <c>WorkingState.Connected</c> now, or no connection is established anymore
		/// </summary>
		public event EventHandler ConnectionChanged;
		protected void OnConnectionChanged()
		{
			if (ConnectionChanged != null)
				ConnectionChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Time to read device information by sending 000H-command, the handler has to create a 
		/// device information object as need by the protocol
		/// </summary>
		public event EventHandler ReadDeviceInfo;
		/// <summary>
		/// With no subscriber, _info stays unchanged.
		/// </summary>
		protected void OnReadDeviceInfo(Stream _stream, ref object _info)
		{
			if (ReadDeviceInfo != null)
			{
				ReadDeviceInfoEventArgs e = new ReadDeviceInfoEventArgs(_stream, _info);
				ReadDeviceInfo(this, e);
				_info = e.VersionInfo;
			}
		}
		#endregion

		#region Worker state machine
		void m_usbWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// m_closeEvent must stay at index 0; the loop tests for index 0 to detect shutdown.
			WaitHandle[] handles = new WaitHandle[2] { m_closeEvent, m_workerEvent };
			WorkerEventInfo eventInfo;
			Dictionary<UsbDeviceInfo, int> deviceMap = new Dictionary<UsbDeviceInfo, int>();

			OnDeviceListChanged();
			OnConnectionChanged();

			while (!e.Cancel)
			{
				// Only one queued event is handled per wake-up. Further events wait for the next
				// signal or for CheckTimeout to elapse.
				int signaled = WaitHandle.WaitAny(handles, CheckTimeout);

				// Close event? An open connection is closed first
				if (signaled == 0)
				{
					// Force the Close state so the stream and client are released before the
					// thread ends.
					if (WorkingState != WorkerState.Closed)
					{
						WorkingState = WorkerState.Close;
						ProcessWorkEvent(new WorkerEventInfo() { WorkerEvent = WorkerEvent.close });
					}
					return;
				}

				if (GetEvent(out eventInfo))
				{
					// Check events only rescan the device list and never reach the state machine.
					if(eventInfo.WorkerEvent == WorkerEvent.check)
						CheckDevices(deviceMap);
					else
						ProcessWorkEvent(eventInfo);
				}
				else
				{
					// On idle timeout, trigger moves pending states along and check rescans USB.
					// Together they give a poll every CheckTimeout.
					SignalEvent(WorkerEvent.trigger, null);
					SignalEvent(WorkerEvent.check, null);
				}
			}
		}
		/// <summary>
		/// Handle the passed event in current state, manage connectionstate,
		/// </summary>
		/// <param name="_eventInfo"></param>
		private void ProcessWorkEvent(WorkerEventInfo _eventInfo)
		{
			// Connect, ReadInfo and Close act on any event, so the trigger posted by NextState
			// drives them forward. Closed reacts only to connect.
			switch (WorkingState)
			{
				case WorkerState.Closed:
					if (_eventInfo.WorkerEvent == WorkerEvent.connect)
					{
						// The connected device is dropped from DeviceList, which lists only
						// unconnected devices.
						ConnectedDevice = _eventInfo.DeviceInfo;
						if (ConnectedDevice != null)
							DeviceList = DeviceList.FindAll((dev) => !dev.Equals(ConnectedDevice));

						NextState(WorkerState.Connect);
					}
					break;

				case WorkerState.Connect:
					// Opened at 57600 baud, 8 data bits, 1 stop bit, no parity.
					m_usbClient = new FtdiUsbSerialClient(ConnectedDevice.Description, ConnectedDevice.Serial);
					if (m_usbClient.Open(57600, FTDIWrapper.FT_BITS_8, FTDIWrapper.FT_STOP_BITS_1, FTDIWrapper.FT_PARITY_NONE))
					{
						UsbStream = m_usbClient.GetStream();
						NextState(WorkerState.ReadInfo);
					}
					else
					{
						NextState(WorkerState.Close);
					}
					break;

				case WorkerState.ReadInfo:
					if (m_usbClient.IsOpen)
					{
						object info = null;

						// The handler runs synchronously on the worker thread and gets the open
						// stream.
						OnReadDeviceInfo(UsbStream, ref info);
						ConnectedDevice.Information = info;
						
						if (info != null)
							NextState(WorkerState.Connected);
						else
							NextState(WorkerState.NotConnectable);
						
						// ConnectionChanged fires for both Connected and NotConnectable.
						OnConnectionChanged();
						SignalEvent(WorkerEvent.check, null);
					}
					else
					{
						NextState(WorkerState.Close);
					}
					break;

				case WorkerState.Connected:
					// Priority: explicit close, then a closed port, then a new connect, then an
					// info request.
					if (_eventInfo.WorkerEvent == WorkerEvent.close)
					{
						NextState(WorkerState.Close);
					}
					else if (!m_usbClient.IsOpen)
					{
						NextState(WorkerState.Close);
					}
					else if (_eventInfo.WorkerEvent == WorkerEvent.connect)
					{
						// The trigger queued by NextState runs the Close state before the
						// re-queued connect. That connect therefore arrives in Closed. A connect
						// to the same device is ignored.
						if (ConnectedDevice != _eventInfo.DeviceInfo)
						{
							NextState(WorkerState.Close);
							SignalEvent(WorkerEvent.connect, _eventInfo.DeviceInfo);
						}
					}
					else if (_eventInfo.WorkerEvent == WorkerEvent.info)
					{
						NextState(WorkerState.ReadInfo);
					}
					else if (ConnectedDevice.Information == null)
					{
						NextState(WorkerState.ReadInfo);
					}
					break;

				case WorkerState.NotConnectable:
					if (_eventInfo.WorkerEvent == WorkerEvent.close)
					{
						NextState(WorkerState.Close);
					}
					else if (!m_usbClient.IsOpen)
					{
						NextState(WorkerState.Close);
					}
					else if (_eventInfo.WorkerEvent == WorkerEvent.connect)
					{
						if (ConnectedDevice != _eventInfo.DeviceInfo)
						{
							NextState(WorkerState.Close);
							SignalEvent(WorkerEvent.connect, _eventInfo.DeviceInfo);
						}
					}
					else
					{
						object info = null;
						OnReadDeviceInfo(UsbStream, ref info);
						ConnectedDevice.Information = info;
						
						if (info != null)
						{
							NextState(WorkerState.Connected);
							OnConnectionChanged();
							SignalEvent(WorkerEvent.check, null);
						}
					}
					break;

				case WorkerState.Close:
					// Stream first, then client; the device is cleared and the state always ends
					// in Closed.
					if(UsbStream != null)
						UsbStream.Close();
					UsbStream = null;

					ConnectedDevice = null;
					if(m_usbClient != null)
						m_usbClient.Close();
					m_usbClient = null;

					NextState(WorkerState.Closed);
					OnConnectionChanged();
					SignalEvent(WorkerEvent.check, null);
					break;

				default:
					WorkingState = WorkerState.Closed;
					break;
			}

		}
		/// <summary>
		/// Allow change to given state, signal a state change when specified
		/// </summary>
		/// <param name="_state">New working state, changed event is generated for this state</param>
		private void NextState(WorkerState _state)
		{
			// The state is set before the trigger is queued, so the worker handles the trigger in
			// the new state.
			WorkingState = _state;
			SignalEvent(WorkerEvent.trigger, null);
			OnWorkingStateChanged();
		}
		/// <summary>
		/// Update the device list with the connected devices matching the supported descriptions,
		/// raise <c>DeviceListChanged</c> when the list differs
		/// </summary>
		private void CheckDevices(Dictionary<UsbDeviceInfo, int> deviceMap)
		{
			using (FtdiUsbSerialClient usbManager = new FtdiUsbSerialClient())
			{
				// Compare against a snapshot so DeviceListChanged is raised only when the set
				// actually differs, not on every poll.
				UsbDeviceInfo[] oldList = Sylelia.Utils.snapshot(DeviceList);

				List<string> supported = GetSupportedDescriptions();
				List<UsbDeviceInfo> list = usbManager.DeviceInformation;
				List<UsbDeviceInfo> filteredList = list.FindAll((dev) => supported.Contains(dev.Description));

				// The connected device never appears in DeviceList.
				if (ConnectedDevice != null)
					filteredList.Remove(ConnectedDevice);

				if(!Sylelia.Utils.arrays_equal(oldList, filteredList.ToArray()))
				{
					DeviceList = filteredList;
					OnDeviceListChanged();
				}
			}
		}
		#endregion

		#region Threadsave event and exchange management
		private void SignalEvent(WorkerEvent _event, UsbDeviceInfo _device)
		{
			lock (m_exchange)
			{
				// Enqueue and Set under the same lock, so a wake-up always finds its event queued.
				m_exchange.eventQue.Enqueue(new WorkerEventInfo() { WorkerEvent = _event, DeviceInfo = _device });
				m_workerEvent.Set();
			}
		}
		/// <summary>
		/// Test for some waiting event, if there is on return true,
		/// otherwise event is <c>WorkerEvent.invalid</c> and false is returned
		/// </summary>
		/// <param name="_event">The waiting event or none</param>
		/// <returns>Returns true, if event is waiting</returns>
		private bool GetEvent(out WorkerEventInfo _event)
		{
			lock (m_exchange)
			{
				if (m_exchange.eventQue.Count > 0)
				{
					_event = m_exchange.eventQue.Dequeue();
					return true;
				}
				else
				{
					_event = new WorkerEventInfo() { WorkerEvent = WorkerEvent.invalid, DeviceInfo = null };
					return false;
				}
			}
		}
		#endregion

		#endregion
	}
}
