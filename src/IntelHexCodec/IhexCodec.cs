using System;

namespace IntelHexCodec
{
    /// <summary>
    /// Delegate defination of ihex callback function
    /// </summary>
    /// <param name="job">
    /// The identifier indicating which operation / command callback is for.
    /// </param>
    /// <param name="data">
    /// The data sent or received.
    /// </param>
    public delegate void FrameCallback(int job, byte[] data);

    /// <summary>
    /// Delegate definition of ihex NAK callback. 
    /// </summary>
    /// <param name="job">
    /// The identifier indicating which operation / command callback is for.
    /// </param>
    /// <param name="code">
    /// The NAK reason code.
    /// </param>
    public delegate void NakCallback(int job, byte code);

    /// <summary>
    /// Delegate definition of ihex ACK callback. 
    /// </summary>
    /// <param name="job">
    /// The identifier indicating which operation / command callback is for.
    /// </param>
    public delegate void AckCallback(int job);
    /// <summary>
    /// Responsible for encapsulating and parsing of the IHEX protocol.
    /// </summary>
	public class IhexCodec : ICodec
    {
        /// <summary>
        /// Internal state machine's state enumeration
        /// </summary>
        private enum State
        {
            GET_START = 0,
            GET_LEN,
            GET_ADR,
            GET_TYPE,
            GET_DATA,
            GET_CS,
            GET_NAKCODE,
            GET_EOF,
            ACK_EOF,
            NAK_EOF
        }

        /// <summary>
        /// Input buffer for decoding
        /// </summary>
        private byte[][] m_inputBuffer;

        private byte m_currentIn;

        /// <summary>
        /// Output buffer for encodingg
        /// </summary>
        private byte[] m_outputBuffer;

        /// <summary>
        /// Used to convert from ascii hex
        /// </summary>
        private IDecoder m_decoder;

        /// <summary>
        /// Used to convert into ascii hex
        /// </summary>
        private IEncoder m_encoder;

        /// <summary>
        /// Number of input bytes received belongs to this frame
        /// </summary>
        private int m_inputLength;

        /// <summary>
        /// Sum of input data
        /// </summary>
        private byte m_inputSum;

        /// <summary>
        /// Calculated input checksum
        /// </summary>
        private byte m_inputCS;

        /// <summary>
        /// Byte containing the current valud of SOF
        /// </summary>
        private byte m_inputSOF;

        /// <summary>
        /// Current decode state
        /// </summary>
        private State m_state;

        /// <summary>
        /// Current scan length for this state.
        /// </summary>
        private int m_stateInLen;

        /// <summary>
        /// Memory location selector
        /// </summary>
        private byte m_memorySelector;

        /// <summary>
        /// Base address.
        /// </summary>
        private UInt16 m_baseAddress;

        /// <summary>
        /// Received a valid frame
        /// </summary>
        public event FrameCallback FrameDecoded;

        /// <summary>
        /// The frame has been encoded and is ready to send
        /// </summary>
        public event FrameCallback FrameEncoded;

        /// <summary>
        /// Received a corrupted frame
        /// </summary>
        public event FrameCallback FrameError;

        /// <summary>
        /// Received a NAK
        /// </summary>
        public event NakCallback FrameNak;

        /// <summary>
        /// Received an ACK
        /// </summary>
        public event AckCallback FrameAck;

        protected void callFrameDecoded(int _job, byte[] _data)
        {
            if (this.FrameDecoded != null)
                FrameDecoded(_job, _data);
        }
        protected void callFrameEncoded(int _job, byte[] _data)
        {
            if (this.FrameEncoded != null)
                FrameEncoded(_job, _data);
        }
        protected void callFrameError(int _job, byte[] _data)
        {
            if (this.FrameError != null)
                FrameError(_job, _data);
        }
        protected void callFrameNak(int _job, byte _code)
        {
            if (this.FrameNak != null)
            {
                FrameNak(_job, _code);
            }
        }
        protected void callFrameAck(int _job)
        {
            if (this.FrameAck != null)
                FrameAck(_job);
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_encoder"></param>
        /// <param name="_decoder"></param>
        public IhexCodec(IEncoder _encoder, IDecoder _decoder)
        {
            m_currentIn = 0;
            m_inputBuffer = new byte[2][];
            // Two input buffers alternate. The array handed to FrameDecoded or FrameError stays
            // untouched while the next frame fills the other one, and is only overwritten by the
            // frame after that.
            m_inputBuffer[0] = new byte[147];
            m_inputBuffer[1] = new byte[147];

            // SOF, record of up to 255 data bytes (header, data, checksum) as hex digits, EOF
            m_outputBuffer = new byte[1 + 2 * (4 + 255 + 1) + 1];

            m_decoder = _decoder;
            if (m_decoder == null)
            {
                throw new ArgumentNullException("_decoder");
            }

            m_encoder = _encoder;
            if (m_encoder == null)
            {
                throw new ArgumentNullException("_encoder");
            }

            // resetInputBuf calls m_decoder.reset(), so it must run after the null checks above.
            resetInputBuf();
        }

        /// <summary>
        /// Set current base address
        /// </summary>
        /// <param name="_baseadr"></param>
        public virtual void SetBaseAddress(UInt16 _baseadr)
        {
            m_baseAddress = _baseadr;
        }



        /// <summary>
        /// Read back current base address
        /// </summary>
        /// <returns></returns>
        public virtual UInt16 GetBaseAddress()
        {
            return m_baseAddress;
        }

        /// <summary>
        /// Set the memory to use.  
        /// This value needs to be kept in sync with the device.
        /// 
        /// </summary>
        /// <param name="_memsel"></param>
        public virtual void SetMemorySelector(byte _memsel)
        {
            m_memorySelector = _memsel;
        }

        /// <summary>
        /// Reads back the current value
        /// </summary>
        /// <returns></returns>
        public virtual byte GetMemorySelector()
        {
            return m_memorySelector;
        }

        /// <summary>
        /// Generate ACK response
        /// </summary>
        public virtual void SendACK()
        {
            byte[] frame = new byte[2];
            frame[0] = (byte)Code.ACK;      // ACK
            frame[1] = (byte)Code.EOF;     // EOF
            callFrameEncoded(0/*_job*/, frame);
        }

        /// <summary>
        /// Generate NAK response
        /// </summary>
        public virtual void SendNAK(byte _nakcode)
        {
            byte[] frame = new byte[3];
            frame[0] = (byte)Code.NAK;      // NAK
            frame[1] = _nakcode;          // Reason
            frame[2] = (byte)Code.EOF;     // EOF
            callFrameEncoded(0/*_job*/, frame);
        }

        #region ICodec Members

        /// <summary>
        /// Encode the packet. Events are raised by your implementation
        /// when the packet is ready to send, or at various points along
        /// the way.
        /// NOT THREAD SAFE.
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public virtual void Encode(int _job, byte[] _data)
        {
            int outLen;
            byte[] outBuf;

            // The single output buffer is shared by every call, which is why Encode is not thread
            // safe.
            outBuf = getOutputBuf();
            outLen = encodeImpl(_job, outBuf, _data);

            if (outLen > 0)
            {
                byte[] outNew;
                outNew = new byte[outLen];
                // Only the used part is copied out, so subscribers get an exact-size array and the
                // shared buffer can be reused. The job passed to subscribers is always 0; _job is
                // ignored.
                Array.Copy(outBuf, outNew, outLen);
                callFrameEncoded(0/*_job*/, outNew);
            }
        }

        /// <summary>
        /// Decoder runs a state machine decoding the incoming data.
        /// </summary>
        /// <param name="_input"></param>
        public virtual bool Decode(byte[] _input, int _size)
        {
            bool ret = false;

            // _size must not exceed _input.Length. The result is true if any byte completed an
            // ACK, a NAK, or a record with either a good or a bad checksum.
            for (int i = 0; i < _size; i++)
            {
                ret |= decodeImpl(_input[i]);
            }

            return ret;
        }

        protected virtual bool decodeImpl(byte _input)
        {
            bool ret = false;
            // b keeps the raw wire byte for the hex-digit check; _input is replaced by the decoded
            // value.
            byte b = _input;

            // Bytes the decoder does not yet yield are consumed without advancing the state
            // machine.
            if (m_decoder.put(_input))
            {
                _input = m_decoder.get();
            }
            else
            {
                return false;
            }

            switch (m_state)
            {
                // Wait for beginning of record
                case State.GET_START:
                    switch ((Code)_input)
                    {
                        case Code.ACK:
                            if (putToInputBuf(_input))
                                m_state = State.ACK_EOF;
                            break;
                        case Code.NAK:
                            if (putToInputBuf(_input))
                            {
                                m_state = State.GET_NAKCODE;
                                m_stateInLen = 1;
                            }
                            else
                                resetInputBuf();
                            break;
                        // The start code is not stored. The input buffer begins with the length
                        // byte, and the checksum byte is never stored either.
                        case Code.SOF:
                        case Code.SOF2:
                            m_inputSOF = _input;
                            m_state = State.GET_LEN;
                            m_stateInLen = 1;
                            break;
                        // Anything else before a start code is ignored, so the decoder
                        // resynchronises on the next ACK, NAK or start code.
                        default:
                            break;
                    }

                    break;

                // Capture data len.  
                case State.GET_LEN:
                    if (checkInFrame(b))
                    {
                        if (!putToInputBuf(_input))
                            resetInputBuf();
                        if (--m_stateInLen == 0)
                        {
                            m_state = State.GET_ADR;
                            m_stateInLen = 2;
                        }
                    }
                    break;

                // Capture High and Low order addresses.
                case State.GET_ADR:
                    if (checkInFrame(b))
                    {
                        if (!putToInputBuf(_input))
                            resetInputBuf();
                        // The wire sends the address high byte first. After the swap, index 1
                        // holds the low byte and index 2 the high byte, as IhexRecord.FromBuffer
                        // expects. Example: wire 12 34 gives buffer[1]=0x34, buffer[2]=0x12,
                        // Address 0x1234.
                        if (--m_stateInLen == 0)
                        {
                            // Swap high and low order address
                            byte tmp = getInputBuf()[m_inputLength - 1];
                            getInputBuf()[m_inputLength - 1] = getInputBuf()[m_inputLength - 2];
                            getInputBuf()[m_inputLength - 2] = tmp;
                            m_state = State.GET_TYPE;
                            m_stateInLen = 1;
                        }
                    }
                    break;

                // Capture record type
                case State.GET_TYPE:
                    if (checkInFrame(b))
                    {
                        if (!putToInputBuf(_input))
                            resetInputBuf();
                        if (--m_stateInLen == 0)
                        {
                            // The header is parsed only to learn the data length from byte 0. The
                            // full buffer is passed, so the 5-byte minimum of FromBuffer is met,
                            // and stale bytes after the header do not matter here.
                            IhexRecord rec = new IhexRecord();
                            IhexRecord temp = (IhexRecord)rec.FromBuffer(getInputBuf());
                            // A zero-length record goes straight to the checksum.
                            if (temp.Length > 0)
                            {
                                m_state = State.GET_DATA;
                                m_stateInLen = temp.Length;
                            }
                            else
                            {
                                m_state = State.GET_CS;
                                m_stateInLen = 1;
                            }

                        }
                    }
                    break;

                // Capture the data
                case State.GET_DATA:
                    if (checkInFrame(b))
                    {
                        if (!putToInputBuf(_input))
                            resetInputBuf();
                        if (--m_stateInLen == 0)
                        {
                            m_state = State.GET_CS;
                            m_stateInLen = 1;
                        }
                    }
                    break;

                // Get checksum. Check for EOF
                case State.GET_CS:
                    // Just accumulate the input
                    m_inputCS = (byte)(m_inputSum + _input);
                    // m_inputCS is zero when length, address, type, data and checksum sum to 0
                    // modulo 256. Example: data bytes summing to 0x3C with checksum 0xC4 give
                    // 0x100, which is 0.
                    m_state = State.GET_EOF;
                    m_stateInLen = 1;

                    // With SOF2 there is no checksum byte. The byte just read is handed to GET_EOF
                    // as the end-of-frame candidate.
                    if (m_inputSOF == (byte)Code.SOF2)
                    {
                        m_inputCS = 0;  // Checksum is not verified for this start code
                        goto case State.GET_EOF;
                    }
                    break;

                case State.GET_EOF:
                    // Bytes other than EOF are ignored here; the state waits until EOF arrives.
                    if (_input == (byte)Code.EOF)  // EOF
                    {
                        if (m_inputCS == 0)
                        {
                            // The whole buffer is passed, not just m_inputLength bytes; consumers
                            // rely on the length byte. The ACK or NAK reply reaches subscribers
                            // through FrameEncoded.
                            callFrameDecoded(0 /*job*/, getInputBuf());
                            SendACK();
                            ret = true;
                        }
                        else
                        {
                            callFrameError(0 /*job*/, getInputBuf());
                            SendNAK((byte)NakCode.DATA_ERROR);
                            ret = true;
                        }
                        // The buffer is switched only after the callbacks, so they see the
                        // completed frame.
                        switchInputBuf();
                    }
                    break;

                // Receive nak. We will need to get nak code
                // and EOF still
                case State.GET_NAKCODE:
                    // The reason code lands at index 1, after the NAK byte at index 0, where
                    // NAK_EOF reads it.
                    if (putToInputBuf(_input))
                        m_state = State.NAK_EOF;
                    break;

                // Any byte after ACK ends the frame, but only EOF raises FrameAck.
                case State.ACK_EOF:
                    // We have completed an ACK frame, if it is terminated
                    if (_input == (byte)Code.EOF)
                    {
                        callFrameAck(0);
                        ret = true;
                    }
                    resetInputBuf();
                    break;
                // Whatever byte follows the reason code completes the NAK; it is not compared with
                // EOF.
                case State.NAK_EOF:
                    // Ok have the reason code in the input buffer, terminate
                    // and signal the NAK
                    callFrameNak(0 /*job*/, getInputBuf()[1]);
                    ret = true;
                    resetInputBuf();
                    break;
                default:
                    resetInputBuf();
                    break;
            }	// end switch m_state
            return ret;
        }

        protected virtual byte[] getInputBuf()
        {
            // m_currentIn only toggles between 0 and 1.
            return m_inputBuffer[m_currentIn == 1 ? 1 : 0];
        }

        protected virtual void switchInputBuf()
        {
            m_currentIn ^= 1;
            resetInputBuf();
        }

        protected virtual bool putToInputBuf(byte _b)
        {
            byte[] inBuf = getInputBuf();
            // When the buffer is full the byte is neither stored nor summed, and false is
            // returned.
            if (m_inputLength < (int)Size.IHEX_INPUT_BUFSIZE)
            {
                inBuf[m_inputLength] = _b;
                // The sum is a byte and wraps modulo 256, which is what the checksum test relies
                // on.
                m_inputSum += _b;
                m_inputLength++;
                return true;
            }
            else
                return false;
        }

        protected virtual void resetInputBuf()
        {
            m_inputLength = 0;
            m_inputSum = 0;
            m_inputCS = 0;
            m_state = State.GET_START;
            m_stateInLen = 0;
            // Resetting the decoder keeps a half-decoded byte from leaking into the next frame.
            // m_currentIn is left unchanged.
            m_decoder.reset();
        }

        protected virtual bool checkInFrame(byte _input)
        {
            // On a non-hex character the partial frame is reported, a NAK is sent, and the search
            // for a start code restarts.
            bool res = Decoder.ishex(_input);
            if (!res)
            {
                callFrameError(0 /*job*/, getInputBuf());
                SendNAK((byte)NakCode.INVALID_ENCODING);
                resetInputBuf();
                return false;
            }
            else
                return true;
        }

        protected virtual byte[] getOutputBuf()
        {
            return m_outputBuffer;
        }

        protected virtual void switchOutputBuf()
        {
        }

        protected virtual byte getChecksum(byte[] _data, int _size)
        {
            byte cs = 0;
            for (int k = 0; k < _size; ++k)
                cs += _data[k];

            // Two's complement of the byte sum. Example: 0x10 + 0x20 = 0x30 gives 0xD0, and 0x30 +
            // 0xD0 wraps to 0x00.
            return (byte)(0 - cs);
        }

        protected virtual int encodeImpl(int _job, byte[] _buffer, byte[] _data)
        {
            byte cs = 0;

            int u = 0;

            // _data must already hold the header (length, address, type) as IhexRecord.ToBuffer
            // builds it. Only start code, checksum and EOF are added here.
            cs = getChecksum(_data, _data.Length);

            m_encoder.reset();

            // Encoding always uses SOF, so outgoing frames always carry a checksum.
            _buffer[u++] = (byte)Code.SOF;

            // Each input byte becomes two output bytes. Up to 259 input bytes (4 header + 255
            // data) fit: 1 + 2 * 260 + 1 = 522.
            for (int k = 0; k < _data.Length; k++)
            {
                m_encoder.put(_data[k]);
                _buffer[u++] = m_encoder.get();
                _buffer[u++] = m_encoder.get();
            }

            m_encoder.put(cs);
            _buffer[u++] = m_encoder.get();
            _buffer[u++] = m_encoder.get();

            _buffer[u++] = (byte)Code.EOF;

            return u;
        }


        #endregion
    }
}
