using System;

namespace IntelHexCodec
{
    /// <summary>
    /// Event arguments describing a received data record.
    /// </summary>
    public class DataReceiveStatusEventArgs : EventArgs
    {
        private ushort m_address;
        private int m_size;

        /// <summary>
        /// Returns and sets the address of the received record.
        /// </summary>
        public ushort Address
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
        /// Returns and sets the number of bytes received.
        /// </summary>
        public int Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DataReceiveStatusEventArgs(ushort _address, int _size)
        {
            m_address = _address;
            m_size = _size;
        }
    }
}
