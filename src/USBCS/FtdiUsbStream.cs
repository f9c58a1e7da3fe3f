using System;
using System.Threading;
using System.IO;
using System.Windows.Forms;

namespace USBCS
{
  /// <summary>
  /// Gibt einen Stream-Typ zur Verfügung, der die angegebene FTDI-Verbindung 
  /// per Stream-Lese-/ Schreib-Technik verarbeitet
  /// </summary>
  public class FtdiUsbStream : Stream
  {
    private FTDIWrapper m_ftdi;

    /// <summary>
    /// Auto-reset event that the driver signals when received characters arrive.
    /// </summary>
    private EventWaitHandle m_rxEvent;

    private int m_readTimeout;

    private int m_writeTimeout;

    private bool m_logToFile;

    private FileStream m_logFile;

    private StreamWriter m_log;

    /// <summary>
    /// Konstruktor erwartet die bereits geöffnete FTDI-Verbindung
    /// </summary>
    /// <param name="_openedFtdi">bereits geöffnete FTDI-Verbindung</param>
    public FtdiUsbStream(FTDIWrapper _openedFtdi, bool _logToFile)
    {
      m_ftdi = _openedFtdi;

      m_logToFile = _logToFile;
      // Reads wait without limit until ReadTimeout is set.
      m_readTimeout = Timeout.Infinite;
      m_rxEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
      // If registration fails the constructor throws before any log file is opened.
      if (!m_ftdi.SetEventNotification(FTDIWrapper.FT_EVENT_RXCHAR, m_rxEvent.SafeWaitHandle))
      {
        throw new Exception("Keine USB-Event-Notification verfügbar!");
      }

      // Only an IOException is caught here; logging is then turned off and the stream still works.
      try
      {
        if (m_logToFile)
        {
          m_logFile = new FileStream(Application.StartupPath + "\\usb.log", FileMode.Append, FileAccess.Write);
          m_log = new StreamWriter(m_logFile);
          // AutoFlush puts each log line in the file at once.
          m_log.AutoFlush = true;
          m_log.WriteLine("USB-log started: " + DateTime.Now.ToShortTimeString());
        }
      }
      catch (IOException )
      {
        m_logToFile = false;
      }

    }

    /// <summary>
    /// Entsorgen
    /// </summary>
    /// <param name="disposing">Entsorgung?</param>
    protected override void Dispose(bool disposing)
    {
      if (m_logToFile)
      {
        m_log.Close();
      }
      Close();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Schließt die Verbindung
    /// </summary>
    public override void Close()
    {
      // m_ftdi is null after the first Close, so further calls do nothing, and Length, Read and
      // Write then return 0 or send nothing.
      if (m_ftdi != null)
      {
        m_ftdi.Close();
        m_ftdi = null;

        if (m_logToFile)
        {
          log("USB closed");
        }        
        base.Close();
      }
    }

    /// <summary>
    /// Lesen verfügbar?
    /// </summary>
    public override bool CanRead
    {
      get { return true; }
    }

    /// <summary>
    /// Seek verfügbar?
    /// </summary>
    public override bool CanSeek
    {
      get { return false; }
    }

    /// <summary>
    /// Schreiben verfügbar?
    /// </summary>
    public override bool CanWrite
    {
      get { return true; }
    }

    /// <summary>
    /// Timeout verfügbar?
    /// </summary>
    public override bool CanTimeout
    {
      get { return true; }
    }

    /// <summary>
    /// Read-Timeout [ms]
    /// </summary>
    public override int ReadTimeout
    {
      get
      {
        return m_readTimeout;
      }
      set
      {
        m_readTimeout = value;
      }
    }

    /// <summary>
    /// Write-Timeout [ms]
    /// </summary>
    public override int WriteTimeout
    {
      get
      {
        return m_writeTimeout;
      }
      set
      {
        m_writeTimeout = value;
      }
    }

    /// <summary>
    /// Puffern spülen
    /// </summary>
    public override void Flush()
    {
    }

    /// <summary>
    /// Anzahl im Empfangspuffer stehender Bytes
    /// </summary>
    public override long Length
    {
      get
      {
        uint rxBytes = 0;
        // This is the number of bytes waiting in the receive queue, not a stream length; it is 0
        // when closed or when the query fails.
        if (m_ftdi != null && m_ftdi.GetQueueStatus(out rxBytes))
        {
          return rxBytes;
        }
        return 0;
      }
    }

    /// <summary>
    /// Position
    /// </summary>
    public override long Position
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary> Liest empfangene Bytes in den Puffer </summary>
    /// <param name="buffer">Puffer für die empfangenen Daten</param>
    /// <param name="offset">offset zum Schreiben im Puffer</param>
    /// <param name="count">gewünschte Anzahl zu lesender Bytes</param>
    public override int Read(byte[] buffer, int offset, int count)
    {

      // A zero count returns at once without touching the device.
      if (count == 0)
      {
        return 0;
      }

      uint size = 0;
      try
      {
        if (m_ftdi != null)
        {        

          while (true)                  
          {
            // The reset comes before the queue is checked, so a byte that arrives after the check
            // sets the event again and the wait below still wakes up.
            m_rxEvent.Reset();            

            long length = Length;
            if (length > 0)
            {              
              // Reads no more than is queued, so fewer than count bytes may come back: 5 queued
              // with count 64 reads 5.
              count = (int)Math.Min(length, count);
              byte[] rcvBuffer = new byte[count];
              if (m_ftdi.Read(rcvBuffer, out size))
              {
                Buffer.BlockCopy(rcvBuffer, 0, buffer, offset, (int)size);
                log("read: ", rcvBuffer, size);
              }
              break;
            }
            else
            {
              // After a timeout the loop ends with size 0, so Read returns 0.
              if (!m_rxEvent.WaitOne(m_readTimeout, false))
              {
                log("Cancel wait read after timeout");        
                break;
              }
            }
          }     
        }
      }
      catch (FTDIWrapper.Exception ftdi)
      {
        // Driver exceptions are logged and not passed on; Read then returns 0.
        log("Exception während Write: " + ftdi.Message);
        size = 0;
      }
      return (int)size;
    }

    /// <summary>
    /// Seek nicht möglich
    /// </summary>
    /// <param name="offset">offset</param>
    /// <param name="origin">origin</param>
    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// SetLength nicht möglich
    /// </summary>
    /// <param name="value">value</param>
    public override void SetLength(long value)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Schreiben über FTDI
    /// </summary>
    /// <param name="buffer">Puffer  mit den zu sendenden Daten</param>
    /// <param name="offset">offset</param>
    /// <param name="count">Anzahl Zeichen</param>
    public override void Write(byte[] buffer, int offset, int count)
    {
      if (count == 0)
      {
        return;
      }

      if (m_ftdi != null)
      {
        try
        {       
        // Puffer für management/dispatch erstellen    
          byte[] txBuffer = new byte[count];
          // The bytes are copied from the given offset so the driver gets a buffer that starts at
          // index 0.
          Buffer.BlockCopy(buffer, offset, txBuffer, 0, count);
        
        // Senden (blockiert)
          uint txBytes;
          m_ftdi.Write(txBuffer, out txBytes);
          log("write: ", txBuffer, txBytes);            
        }
        catch (FTDIWrapper.Exception ftdi)
        {
          // Driver exceptions are logged and not passed on, so the caller is not told that the
          // write failed.
          log("Exception während Write: " + ftdi.Message);
        }
      }
    }


    /// <summary>
    /// Loggen mit Präfix und angehängtem Datenpuffer
    /// </summary>
    /// <param name="_text">Log-Präfix</param>
    /// <param name="_buffer">Log-Datenpuffer</param>
    /// <param name="_size">Anzahl zu loggender Bytes im Puffer</param>
    private void log(string _text, byte[] _buffer, uint _size)
    {
      if (m_logToFile)
      {
        // The first _size bytes go into the log with format {0:X2}; a byte of 10 shows as 0A.
        log(_text + Sylelia.Utils.array_toString<byte>(_buffer, (int)_size, "{0:X2}", " ", true));
      }
    }

    /// <summary>
    /// Loggen eines Textes
    /// </summary>
    /// <param name="_text">Log-Text</param>
    private void log(string _text)
    {
      if (m_logToFile)
      {
        DateTime date = DateTime.Now;
        // Time of day with milliseconds, then a tab: 9:05:03 and 7 ms give "09:05:03.007".
        m_log.WriteLine(String.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3} \t{4}",
            date.Hour, date.Minute, date.Second, date.Millisecond, _text));
      }
    }
  }
}
