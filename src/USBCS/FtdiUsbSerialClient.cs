/*
 * Wraps an FTDI USB-serial device in a client that selects it by serial number or description and
 * exposes its traffic as a Stream. The constructor stores the identifiers and creates the wrapper.
 * Open selects the device, resets and purges it, then applies timeouts, latency, USB buffer sizes
 * and line settings. GetStream hands out streams over that same wrapper. Close releases the
 * wrapper and nulls it, so afterwards IsOpen is false, DeviceInformation is empty, Open returns
 * false and GetStream returns null; the instance cannot be reopened.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace USBCS
{
    public class FtdiUsbSerialClient : IDisposable
    {
        public FtdiUsbSerialClient(string _description, string _serial)
        {
            m_description = _description;
            m_serial = _serial;
            m_ftdi = new FTDIWrapper();
        }

        public FtdiUsbSerialClient(string _description)
            : this(_description, "")
        {            
        }

        public FtdiUsbSerialClient()
            : this("", "")
        {            
        }

        public string DeviceDescription
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public string DeviceSerial
        {
            get { return m_serial; }
            set { m_serial = value; }
        }

        public List<UsbDeviceInfo> DeviceInformation
        {
            get
            {
                List<UsbDeviceInfo> l = new List<UsbDeviceInfo>();
                if (m_ftdi != null)
                {
                    m_ftdi.ListDevices(l);
                }
                return l;
            }
        }

        public bool IsOpen
        {
            get
            {
                if (m_ftdi == null)
                {
                    return false;
                }
                return m_ftdi.IsOpen();
            }
        }

        public bool Open(int _baudrate, byte _databits, byte _stopbits, byte _parity)
        {
            if (m_ftdi == null)
            {
                return false;
            }

            bool ret_val=false;

            try
            {
                // The serial number wins over the description; if both are empty nothing is opened
                // and Open returns false.
                if(m_serial.Length>0)
                {
                    ret_val = m_ftdi.OpenSerial(m_serial);
                }
                else if (m_description.Length > 0)
                {
                    ret_val = m_ftdi.OpenDescription(m_description);
                }

                if (ret_val)
                {
                    m_ftdi.ResetDevice();
                    // Purging both directions discards any data queued before this open, so the
                    // first read sees only new traffic.
                    m_ftdi.Purge(FTDIWrapper.FT_PURGE_RX | FTDIWrapper.FT_PURGE_TX);
                    m_ftdi.ResetDevice();

                    // The read and write timeouts are 3000 ms each, and the latency timer is 2 ms.
                    m_ftdi.SetTimeouts(3000, 3000);
                    m_ftdi.SetLatencyTimer(2);
                    m_ftdi.SetUSBParameters(16384, 16384);

                    m_ftdi.SetBaudRate((uint)_baudrate);
                    m_ftdi.SetDataCharacteristics(_databits, _stopbits, _parity);
                    m_ftdi.SetChars(0xff, 0, 0xfe, 0);
                    m_ftdi.SetRts();
                }
            }
            catch (Exception)
            {
                // Something wrong....
                if (ret_val)
                {
                    m_ftdi.Close();
                }
                ret_val = false;
            }
            return ret_val;
        }

        public void Close()
        {
            if (m_ftdi != null)
            {
                m_ftdi.Close();
            }
            // Nulling the wrapper makes repeated Close or Dispose calls harmless.
            m_ftdi = null;            
        }

        public Stream GetStream()
        {
            if (m_ftdi != null)
            {
                // Each call creates a new stream, and all of them share the single wrapper.
                return new FtdiUsbStream(m_ftdi, false);
            }
            return null;
        }


        private string m_description;
        private string m_serial;
        private FTDIWrapper m_ftdi;

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
