using System;

namespace IntelHexCodec
{
    
    /// <summary>
    /// Represents an Intel HEX 16-bit format record.
    /// </summary>
    public class IhexRecord : ICommand
	{
        /// <summary>
        /// Returns and sets the address.
        /// </summary>
        private UInt16 m_address;
        public UInt16 Address
        {
            get 
            {
                return m_address;
            }
            set
            {
                m_address = value;
            }
        }

        /// <summary>
        /// Returns and sets the command type.
        /// </summary>
        private byte m_type;
        public Byte Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        /// <summary>
        /// Gets and sets the record data.
        /// </summary>
        private byte[] m_data;
        public byte[] Data
        {
            get 
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        public int Length
        {
            get
            {
                // A null Data gives 0.
                return m_data != null ? m_data.Length : 0;
            }
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_address"></param>
		/// <param name="_cmd"></param>
		/// <param name="_data"></param>
		public IhexRecord(UInt16 _address, CommandCode _cmd, byte[] _data)
		{
			m_address = _address;
			m_type = (byte)_cmd;
            m_data = _data;
		}
        public IhexRecord()
            : this(0, (CommandCode)0, null)
        {
        }

        /// <summary>
        /// Convert an IHEX record to its data representation
        /// that is sent over the wire.
        /// </summary>
        /// <returns></returns>
        public byte[] ToBuffer()
        {
            int o = 0;
            int len = m_data != null ? m_data.Length : 0;
            // Layout: length, address high, address low, type, data. The codec adds the checksum.
            byte[] buff = new byte[4 + len];

            // The length wraps as a byte: 256 data bytes would be sent as length 0.
            buff[o++] = (byte)len;
            // Example: address 0x1234 with 2 data bytes gives 02 12 34 type d0 d1.
            buff[o++] = (byte)((m_address >> 8) & 0xFF);          // AH
            buff[o++] = (byte)(m_address & 0xFF);                 // AL
            buff[o++] = m_type;
            for (int i = 0; i < len; i++)
            {
                buff[o++] = m_data[i];
            }

            return buff;
        }

        /// <summary>
        /// Convert a byte array into an IHEX record,
        /// swapping only the address to Lo,Hi format.
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public ICommand FromBuffer(byte[] _data)
        {
            IhexRecord record = null;
            // Buffers under 5 bytes give null, and callers cast the result directly.
            if (_data.Length >= 5)
            {
                record = new IhexRecord();
                // This reads index 1 as the low byte and index 2 as the high byte. That matches
                // the codec's swapped buffer, not the high-first order written by ToBuffer.
                record.Address = (UInt16)((_data[2] << 8 & 0xFF00) | (_data[1] & 0xFF));
                record.Type = _data[3];
                int len = _data[0];
                if (len > 0)
                {
                    // Data is always len bytes long. If the buffer is short, the tail stays zero.
                    // Example: a 10-byte buffer with length 16 copies 5 bytes and leaves 11 zero.
                    int copyLength = Math.Min(len, _data.Length - 5);
                    record.Data = new byte[len];
                    if (copyLength > 0)
                    {
                        Array.Copy(_data, 4, record.Data, 0, copyLength);
                    }
                }
            }
            
            return record;
        }
	}
}
