/*
 * Wraps the native FTD2XX.dll driver API so that one FTDI USB device can be handled from managed
 * code. Almost every public method takes the lock on m_sync, calls the matching P/Invoke entry
 * point with the stored handle m_handle, and passes the returned FT_STATUS to errorToException.
 * That helper returns true for FT_OK and throws the nested Exception, carrying the status, for
 * every other named status. One of Open, OpenSerial, OpenDescription or OpenLocation fills
 * m_handle, and the configuration and I/O calls then act on that device. Close releases the handle
 * and zeroes it. ListDevices needs no open handle, and IsOpen probes the device by asking for its
 * bit mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Timers;
using Microsoft.Win32.SafeHandles;

namespace USBCS
{
    /// <summary>
    /// An instance holds a single device handle. Every call through the instance is serialized on
    /// one lock, so threads that share an instance take turns at the driver.
    /// </summary>
    public class FTDIWrapper
    {
        #region Defines

        /// <summary>
        /// Plain bit rates passed unchanged to SetBaudRate. Any other uint may also be passed, and
        /// the driver decides whether it accepts it.
        /// </summary>
        public const uint FT_BAUD_300 = 300;
        public const uint FT_BAUD_600 = 600;
        public const uint FT_BAUD_1200 = 1200;
        public const uint FT_BAUD_2400 = 2400;
        public const uint FT_BAUD_4800 = 4800;
        public const uint FT_BAUD_9600 = 9600;
        public const uint FT_BAUD_14400 = 14400;
        public const uint FT_BAUD_19200 = 19200;
        public const uint FT_BAUD_38400 = 38400;
        public const uint FT_BAUD_57600 = 57600;
        public const uint FT_BAUD_115200 = 115200;
        public const uint FT_BAUD_230400 = 230400;
        public const uint FT_BAUD_460800 = 460800;
        public const uint FT_BAUD_921600 = 921600;

        /// <summary>
        /// Flags for FT_ListDevices. ListDevices uses FT_LIST_NUMBER_ONLY to fetch the count. It
        /// then combines FT_LIST_BY_INDEX with an FT_OPEN_BY_* flag to pick which string comes back
        /// for one index.
        /// </summary>
        public const uint FT_LIST_NUMBER_ONLY = 0x80000000;
        public const uint FT_LIST_BY_INDEX = 0x40000000;
        public const uint FT_LIST_ALL = 0x20000000;

        /// <summary>
        /// Tell FT_OpenEx how to read its first argument. They are also ORed into the list flags,
        /// so for example FT_LIST_BY_INDEX | FT_OPEN_BY_DESCRIPTION gives 0x40000002.
        /// </summary>
        public const uint FT_OPEN_BY_SERIAL_NUMBER = 1;
        public const uint FT_OPEN_BY_DESCRIPTION = 2;
        public const uint FT_OPEN_BY_LOCATION = 4;

        /// <summary>
        /// Word lengths for SetDataCharacteristics, given as the number of data bits.
        /// </summary>
        public const byte FT_BITS_8 = 8;
        public const byte FT_BITS_7 = 7;
        public const byte FT_BITS_6 = 6;
        public const byte FT_BITS_5 = 5;

        /// <summary>
        /// These are codes, not counts: one stop bit is 0, 1.5 is 1 and two is 2.
        /// </summary>
        public const byte FT_STOP_BITS_1 = 0;
        public const byte FT_STOP_BITS_1_5 = 1;
        public const byte FT_STOP_BITS_2 = 2;

        /// <summary>
        /// Parity codes passed as the third argument of SetDataCharacteristics.
        /// </summary>
        public const byte FT_PARITY_NONE = 0;
        public const byte FT_PARITY_ODD = 1;
        public const byte FT_PARITY_EVEN = 2;
        public const byte FT_PARITY_MARK = 3;
        public const byte FT_PARITY_SPACE = 4;

        /// <summary>
        /// Flow-control modes for SetFlowControl. Each is a separate bit in the high byte, and
        /// FT_FLOW_NONE is zero.
        /// </summary>
        public const ushort FT_FLOW_NONE = 0x0000;
        public const ushort FT_FLOW_RTS_CTS = 0x0100;
        public const ushort FT_FLOW_DTR_DSR = 0x0200;
        public const ushort FT_FLOW_XON_XOFF = 0x0400;

        /// <summary>
        /// Mask bits for Purge. ORing both gives 3, which clears the receive and transmit queues in
        /// one call.
        /// </summary>
        public const byte FT_PURGE_RX = 1;
        public const byte FT_PURGE_TX = 2;

        /// <summary>
        /// Event mask bits for SetEventNotification. ORing both gives 3, which signals on received
        /// characters as well as on modem status changes.
        /// </summary>
        public const uint FT_EVENT_RXCHAR = 1;
        public const uint FT_EVENT_MODEM_STATUS = 2;

        #endregion

        #region Exception class

        /// <summary>
        /// Inside FTDIWrapper the name Exception refers to this nested type, not to
        /// System.Exception. That is why IsOpen has to spell out System.Exception to catch
        /// everything.
        /// </summary>
        public class Exception : System.Exception
        {
            private FT_STATUS status;
            /// <summary>
            /// Holds the driver status that caused the throw. errorToException sets it through the
            /// constructor, and callers may overwrite it.
            /// </summary>
            public FT_STATUS Status
            {
                get { return status; }
                set { status = value; }
            }

            /// <summary>
            /// _message becomes the base Message. errorToException passes the status name without
            /// its FT_ prefix, for example "IO_ERROR".
            /// </summary>
            public Exception(FT_STATUS _status, string _message)
                : base(_message)
            {
                status = _status;
            }
        }

        #endregion

        #region Enumerations
        /// <summary>
        /// Represents FTDI driver results
        /// </summary>
        public enum FT_STATUS
        {
            /// <summary>
            /// Members take the values 0 to 17 in declaration order. Each P/Invoke casts the raw
            /// driver return code to this enum, so reordering the members would change which code
            /// means which status.
            /// </summary>
            FT_OK,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR,
            FT_INSUFFICIENT_RESOURCES,
            FT_INVALID_PARAMETER,
            FT_INVALID_BAUD_RATE,
            FT_DEVICE_NOT_OPENED_FOR_ERASE,
            FT_DEVICE_NOT_OPENED_FOR_WRITE,
            FT_FAILED_TO_WRITE_DEVICE,
            FT_EEPROM_READ_FAILED,
            FT_EEPROM_WRITE_FAILED,
            FT_EEPROM_ERASE_FAILED,
            FT_EEPROM_NOT_PRESENT,
            FT_EEPROM_NOT_PROGRAMMED,
            FT_INVALID_ARGS,
            FT_OTHER_ERROR
        };

        #endregion

        #region Dll Import

        /// <summary>
        /// Overload used only for the count query. The driver writes the number of devices into the
        /// pointer-sized slot passed by reference.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ListDevices(ref IntPtr pvArg1, IntPtr pvArg2, uint dwFlags);


        /// <summary>
        /// Overload for index lookups. The driver writes the serial number or description for
        /// device pvArg1 into the StringBuilder, so the builder's capacity bounds the returned
        /// text.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ListDevices([In] UInt32 pvArg1, System.Text.StringBuilder pvArg2, UInt32 dwFlags);

        /// <summary>
        /// Opens a device by its index and writes the new handle into ftHandle.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Open(UInt32 uiPort, ref FT_HANDLE ftHandle);

        /// <summary>
        /// IntPtr overload, used by OpenLocation. The location value itself is passed in the
        /// pointer slot.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_OpenEx(IntPtr pvArg1, UInt32 dwFlags, ref FT_HANDLE ftHandle);

        /// <summary>
        /// String overload, used when opening by serial number or by description.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_OpenEx(string pvArg1, UInt32 dwFlags, ref FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Close(FT_HANDLE ftHandle);

        /// <summary>
        /// [Out] makes the bytes written by the driver marshal back into the managed buffer.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Read(FT_HANDLE ftHandle, [Out] byte[] lpBuffer, UInt32 dwBytesToRead, out UInt32 lpdwBytesReturned);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Write(FT_HANDLE ftHandle, byte[] lpBuffer, UInt32 dwBytesToRead, out UInt32 lpdwBytesWritten);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetBaudRate(FT_HANDLE ftHandle, UInt32 dwBaudRate);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetDataCharacteristics(FT_HANDLE ftHandle, byte uWordLength, byte uStopBits, byte uParity);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetFlowControl(FT_HANDLE ftHandle, ushort usFlowControl, byte uXon, byte uXoff);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetDtr(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ClrDtr(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetRts(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ClrRts(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetModemStatus(FT_HANDLE ftHandle, out UInt32 lpdwModemStatus);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetChars(FT_HANDLE ftHandle, byte uEventCh, byte uEventChEn, byte uErrorCh, byte uErrorChEn);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_Purge(FT_HANDLE ftHandle, UInt32 dwMask);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetTimeouts(FT_HANDLE ftHandle, UInt32 dwReadTimeout, UInt32 dwWriteTimeout);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetQueueStatus(FT_HANDLE ftHandle, out UInt32 lpdwAmountInRxQueue);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetBreakOn(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetBreakOff(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetStatus(FT_HANDLE ftHandle, out UInt32 lpdwAmountInRxQueue, out UInt32 lpdwAmountInTxQueue, out UInt32 lpdwEventStatus);

        /// <summary>
        /// The driver signals this wait handle when any event in dwEventMask occurs.
        /// </summary>
        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetEventNotification(FT_HANDLE ftHandle, UInt32 dwEventMask, SafeWaitHandle pvArg);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ResetDevice(FT_HANDLE ftHandle);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetDivisor(FT_HANDLE ftHandle, ushort usDivisor);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetLatencyTimer(FT_HANDLE ftHandle, out byte pucTimer);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetLatencyTimer(FT_HANDLE ftHandle, byte ucTimer);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_GetBitMode(FT_HANDLE ftHandle, out byte pucMode);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetBitMode(FT_HANDLE ftHandle, byte ucMask, byte ucEnable);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_SetUSBParameters(FT_HANDLE ftHandle, UInt32 dwInTransferSize, UInt32 dwOutTransferSize);

        [DllImport("FTD2XX.dll")]
        private static extern FT_STATUS FT_ResetPort(FT_HANDLE ftHandle);

        #endregion

        #region Structures

        /// <summary>
        /// Wraps the native handle in a pointer-sized struct that marshals as a plain value. A zero
        /// value is what Close and IsOpen treat as no device open.
        /// </summary>
        private struct FT_HANDLE
        {
            public IntPtr value;
        }

        #endregion

        /// <summary>
        /// Every public method locks on this object. Monitor locks are reentrant, so IsOpen can
        /// call GetBitMode and Close while it already holds the lock.
        /// </summary>
        private object m_sync = new object();

        #region Class variables

        /// <summary>
        /// Starts out zero. The Open methods fill it in place through ref, and Close zeroes it
        /// again.
        /// </summary>
        private FT_HANDLE m_handle;   // Handle of the FTDI device

        #endregion

        #region Con/Des

        public FTDIWrapper()
        {
        }

        #endregion

        #region Ftd2xx.dll Wrapper

        /// <summary>
        /// Appends one entry per device to _deviceList without clearing it first. This method never
        /// throws driver errors: it returns false only when the count query fails. It returns true
        /// otherwise, even if some devices were skipped.
        /// </summary>
        public bool ListDevices(List<UsbDeviceInfo> _deviceList)
        {
            lock (m_sync)
            {
                IntPtr numDevs = IntPtr.Zero;
                FT_STATUS ftStatus = FT_STATUS.FT_OK;

                // Get number of devices available
                ftStatus = FT_ListDevices(ref numDevs, IntPtr.Zero, FT_LIST_NUMBER_ONLY);
                // The count is read before the status is checked, but it is only used inside the
                // FT_OK branch.
                int numDevices = numDevs.ToInt32();
                if (ftStatus == FT_STATUS.FT_OK)
                {
                    // A single 64-character builder is reused for every serial number and
                    // description. Each lookup overwrites what the previous one left.
                    StringBuilder str = new StringBuilder(64);
                    for (uint i = 0; i < numDevices; i++)
                    {
                        ftStatus = FT_ListDevices(i, str, FT_LIST_BY_INDEX | FT_OPEN_BY_SERIAL_NUMBER);
                        String serial;
                        if (ftStatus == FT_STATUS.FT_OK)
                        {
                            serial = str.ToString();
                        }
                        else
                        {
                            // If the serial number cannot be read, the whole device is skipped,
                            // and its description is never requested.
                            continue;
                        }

                        // If the description lookup fails, the device is dropped even though its
                        // serial number was read.
                        ftStatus = FT_ListDevices(i, str, FT_LIST_BY_INDEX | FT_OPEN_BY_DESCRIPTION);
                        if (ftStatus == FT_STATUS.FT_OK)
                        {
                            String description = str.ToString();
                            _deviceList.Add(new UsbDeviceInfo(serial, description));
                        }
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns false at once for a zero handle, with no native call. Otherwise it returns true
        /// only when GetBitMode succeeds.
        /// </summary>
        public bool IsOpen()
        {
            lock(m_sync)
            {
                // Ensure that we have a valid handle
                if(m_handle.value != IntPtr.Zero)
                {
                    try
                    {
                        byte mode;
                        // Try a function that will only work if the device is open.
                        if(this.GetBitMode(out mode))
                        {
                            return true;
                        }
                    }
                    catch(System.SystemException se)
                    {
                        // SystemException-derived errors, such as a missing DLL, are passed on to
                        // the caller instead of being treated as a closed device.
                        throw se;
                    }
                    catch(System.Exception) 
                    {
                        // Driver failures from GetBitMode arrive here as the nested Exception. The
                        // handle is then closed, and IsOpen falls through to return false.
                        Close();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// _port is the device index, as counted by ListDevices. Any exception leaves m_handle as
        /// the driver set it.
        /// </summary>
        public bool Open(UInt32 _port)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_Open(_port, ref m_handle);
                return errorToException(status);
            }
        }

        public bool OpenSerial(string _serial)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_OpenEx(_serial, FT_OPEN_BY_SERIAL_NUMBER, ref m_handle);
                return errorToException(status);
            }
        }

        public bool OpenDescription(string _description)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_OpenEx(_description, FT_OPEN_BY_DESCRIPTION, ref m_handle);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Wraps the location number as an IntPtr value, so the number itself, not an address,
        /// reaches FT_OpenEx.
        /// </summary>
        public bool OpenLocation(Int32 _location)
        {
            lock (m_sync)
            {
                IntPtr intPtrLocation = new IntPtr(_location);

                FT_STATUS status = FT_OpenEx(intPtrLocation, FT_OPEN_BY_LOCATION, ref m_handle);
                return errorToException(status);
            }
        }

        /// <summary>
        /// The handle is zeroed before FT_Close's status is checked. So even when FT_Close throws,
        /// the wrapper is left looking closed, and a second Close simply returns true.
        /// </summary>
        public bool Close()
        {
            lock (m_sync)
            {
                if (m_handle.value != IntPtr.Zero)
                {
                    FT_STATUS status = FT_Close(m_handle);
                    m_handle.value = IntPtr.Zero;
                    return errorToException(status);
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Requests up to the full buffer length. The count actually delivered comes back in
        /// _bytesReturned and can be smaller. A null buffer fails on .Length before the driver is
        /// called.
        /// </summary>
        public bool Read(byte[] _buffer, out UInt32 _bytesReturned)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_Read(m_handle, _buffer, (uint)_buffer.Length, out _bytesReturned);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Sends the whole buffer. _bytesWritten reports how many bytes the driver accepted.
        /// </summary>
        public bool Write(byte[] _buffer, out UInt32 _bytesWritten)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_Write(m_handle, _buffer, (uint)_buffer.Length, out _bytesWritten);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Takes an FT_BAUD_* constant or any other rate. A rate the driver rejects comes back as
        /// an Exception with FT_INVALID_BAUD_RATE.
        /// </summary>
        public bool SetBaudRate(UInt32 _baudRate)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetBaudRate(m_handle, _baudRate);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Expects FT_BITS_*, FT_STOP_BITS_* and FT_PARITY_* codes, in that order.
        /// </summary>
        public bool SetDataCharacteristics(byte _wordLength, byte _stopBits, byte _parity)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetDataCharacteristics(m_handle, _wordLength, _stopBits, _parity);
                return errorToException(status);
            }
        }

        /// <summary>
        /// _flowControl takes one of the FT_FLOW_* values, and _xon and _xoff are passed through
        /// unchanged.
        /// </summary>
        public bool SetFlowControl(ushort _flowControl, byte _xon, byte _xoff)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetFlowControl(m_handle, _flowControl, _xon, _xoff);
                return errorToException(status);
            }
        }

        public bool SetDtr()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetDtr(m_handle);
                return errorToException(status);
            }
        }

        public bool ClrDtr()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_ClrDtr(m_handle);
                return errorToException(status);
            }
        }

        public bool SetRts()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetRts(m_handle);
                return errorToException(status);
            }
        }

        public bool ClrRts()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_ClrRts(m_handle);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Returns the driver's raw modem status word, without decoding it.
        /// </summary>
        public bool GetModemStatus(out UInt32 _modemStatus)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_GetModemStatus(m_handle, out _modemStatus);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Each enable byte is passed unchanged alongside its character.
        /// </summary>
        public bool SetChars(byte _eventCh, byte _eventChEn, byte _errorCh, byte _errorChEn)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetChars(m_handle, _eventCh, _eventChEn, _errorCh, _errorChEn);
                return errorToException(status);
            }
        }

        /// <summary>
        /// _mask is built from FT_PURGE_RX and FT_PURGE_TX.
        /// </summary>
        public bool Purge(UInt32 _mask)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_Purge(m_handle, _mask);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Both timeouts are passed straight to the driver. They govern how long later Read and
        /// Write calls wait.
        /// </summary>
        public bool SetTimeouts(UInt32 _readTimeout, UInt32 _writeTimeout)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetTimeouts(m_handle, _readTimeout, _writeTimeout);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Reports the bytes waiting in the receive queue, which is a size a Read buffer can be
        /// fitted to.
        /// </summary>
        public bool GetQueueStatus(out UInt32 _amountInRxQueue)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_GetQueueStatus(m_handle, out _amountInRxQueue);
                return errorToException(status);
            }
        }

        public bool SetBreakOn()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetBreakOn(m_handle);
                return errorToException(status);
            }
        }

        public bool SetBreakOff()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetBreakOff(m_handle);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Returns both queue lengths and the event status in one driver call.
        /// </summary>
        public bool GetStatus(out UInt32 _amountInRxQueue, out UInt32 _amountInTxQueue, out UInt32 _eventStatus)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_GetStatus(m_handle, out _amountInRxQueue, out _amountInTxQueue, out _eventStatus);
                return errorToException(status);
            }
        }

        /// <summary>
        /// _eventMask is built from the FT_EVENT_* bits. The driver signals _eventHandle when a
        /// chosen event occurs.
        /// </summary>
        public bool SetEventNotification(UInt32 _eventMask, SafeWaitHandle _eventHandle)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetEventNotification(m_handle, _eventMask, _eventHandle);
                return errorToException(status);
            }
        }

        public bool ResetDevice()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_ResetDevice(m_handle);
                return errorToException(status);
            }
        }

        public bool SetDivisor(ushort _divisor)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetDivisor(m_handle, _divisor);
                return errorToException(status);
            }
        }

        public bool GetLatencyTimer(out byte _timer)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_GetLatencyTimer(m_handle, out _timer);
                return errorToException(status);
            }
        }

        public bool SetLatencyTimer(byte _timer)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetLatencyTimer(m_handle, _timer);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Besides reporting the mode, this call is the probe that IsOpen uses to test a live
        /// handle.
        /// </summary>
        public bool GetBitMode(out byte _mode)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_GetBitMode(m_handle, out _mode);
                return errorToException(status);
            }
        }

        public bool SetBitMode(byte _mask, byte _enable)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetBitMode(m_handle, _mask, _enable);
                return errorToException(status);
            }
        }

        public bool SetUSBParameters(UInt32 _inTransferSize, UInt32 _outTransferSize)
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_SetUSBParameters(m_handle, _inTransferSize, _outTransferSize);
                return errorToException(status);
            }
        }

        public bool ResetPort()
        {
            lock (m_sync)
            {
                FT_STATUS status = FT_ResetPort(m_handle);
                return errorToException(status);
            }
        }

        /// <summary>
        /// Turns a driver status into a bool or an exception. FT_OK gives true, and each other
        /// named status throws the nested Exception with that status. So the public wrappers return
        /// false only for codes that match no enum member.
        /// </summary>
        private bool errorToException(FT_STATUS _ftstatus)
        {
            switch (_ftstatus)
            {
                case FT_STATUS.FT_OK:
                    return true;

                case FT_STATUS.FT_INVALID_HANDLE:
                    throw new Exception(FT_STATUS.FT_INVALID_HANDLE, "INVALID_HANDLE");
                case FT_STATUS.FT_DEVICE_NOT_FOUND:
                    throw new Exception(FT_STATUS.FT_DEVICE_NOT_FOUND, "DEVICE_NOT_FOUND");
                case FT_STATUS.FT_DEVICE_NOT_OPENED:
                    throw new Exception(FT_STATUS.FT_DEVICE_NOT_OPENED, "DEVICE_NOT_OPENED");
                case FT_STATUS.FT_IO_ERROR:
                    throw new Exception(FT_STATUS.FT_IO_ERROR, "IO_ERROR");
                case FT_STATUS.FT_INSUFFICIENT_RESOURCES:
                    throw new Exception(FT_STATUS.FT_INSUFFICIENT_RESOURCES, "INSUFFICIENT_RESOURCES");
                case FT_STATUS.FT_INVALID_PARAMETER:
                    throw new Exception(FT_STATUS.FT_INVALID_PARAMETER, "INVALID_PARAMETER");
                case FT_STATUS.FT_INVALID_BAUD_RATE:
                    throw new Exception(FT_STATUS.FT_INVALID_BAUD_RATE, "INVALID_BAUD_RATE");
                case FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_ERASE:
                    throw new Exception(FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_ERASE, "DEVICE_NOT_OPENED_FOR_ERASE");
                case FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_WRITE:
                    throw new Exception(FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_WRITE, "DEVICE_NOT_OPENED_FOR_WRITE");
                case FT_STATUS.FT_FAILED_TO_WRITE_DEVICE:
                    throw new Exception(FT_STATUS.FT_FAILED_TO_WRITE_DEVICE, "FAILED_TO_WRITE_DEVICE");
                case FT_STATUS.FT_EEPROM_READ_FAILED:
                    throw new Exception(FT_STATUS.FT_EEPROM_READ_FAILED, "EEPROM_READ_FAILED");
                case FT_STATUS.FT_EEPROM_WRITE_FAILED:
                    throw new Exception(FT_STATUS.FT_EEPROM_WRITE_FAILED, "EEPROM_WRITE_FAILED");
                case FT_STATUS.FT_EEPROM_ERASE_FAILED:
                    throw new Exception(FT_STATUS.FT_EEPROM_ERASE_FAILED, "EEPROM_ERASE_FAILED");
                case FT_STATUS.FT_EEPROM_NOT_PRESENT:
                    throw new Exception(FT_STATUS.FT_EEPROM_NOT_PRESENT, "EEPROM_NOT_PRESENT");
                case FT_STATUS.FT_EEPROM_NOT_PROGRAMMED:
                    throw new Exception(FT_STATUS.FT_EEPROM_NOT_PROGRAMMED, "EEPROM_NOT_PROGRAMMED");
                case FT_STATUS.FT_INVALID_ARGS:
                    throw new Exception(FT_STATUS.FT_INVALID_ARGS, "INVALID_ARGS");
                case FT_STATUS.FT_OTHER_ERROR:
                    throw new Exception(FT_STATUS.FT_OTHER_ERROR, "OTHER_ERROR");

                // Reached only when the driver returns a number outside 0 to 17. No exception is
                // thrown, and the caller just gets false.
                default:
                    return false;
            }
        }

        #endregion
    }
}
