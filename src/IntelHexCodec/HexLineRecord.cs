using System;

namespace IntelHexCodec
{
    public class HexLineRecord : ICommand
    {
        /// <summary>
        /// Returns and sets the line.
        /// </summary>
        private string m_line;
        public string Line
        {
            get
            {
                return m_line;
            }
            set
            {
                m_line = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HexLineRecord(string _line)
        {
            m_line = _line;
        }
        public HexLineRecord()
            : this("")
        {
        }
      

        /// <summary>
        /// Format the data into hex file format.
        /// Make sure each line is terminated with CR
        /// </summary>
        /// <returns></returns>
        public byte[] ToBuffer()
        {
            // The CR is appended to m_line itself, so repeated calls add it only once. A line that
            // already holds a CR anywhere, even mid-line, gets nothing appended.
            if (m_line.IndexOf('\r') == -1)
            {
                m_line += '\r';
            }

            return System.Text.Encoding.ASCII.GetBytes(m_line);
        }

        /// <summary>
        /// Parse the data in the buffer to an IHEX record.
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public ICommand FromBuffer(byte[] _data)
        {
            string str = System.Text.Encoding.ASCII.GetString(_data);
            // Trailing NULs are dropped so a zero-padded fixed-size receive buffer yields only the
            // text.
            str = str.TrimEnd('\0');
            return new HexLineRecord(str);
        }
    }
}
