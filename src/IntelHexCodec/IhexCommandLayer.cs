using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Sylelia;

namespace IntelHexCodec
{
    /// <summary>
    /// A layer on top of the IhexCodec to handle sending and receiving Ihex commands.
    /// </summary>
    public class IhexCommandLayer
	{
        /// <summary>
        /// Event that is triggred when received data from the device
        /// </summary>
        public event EventHandler<DataReceiveStatusEventArgs> DataReceiveStatus;

        /// <summary>
        /// Internal state used to handle incoming immediate acks
        /// </summary>
        struct IhexState
		{
			// Decode variables
			public byte [] decodedFrame;
			public bool frameDecoded;
    
			// Encode variables
			public byte [] encodedFrame;
			public bool frameEncoded;
    
			// Common
			public bool ackReceived;
			public bool nakReceived;
			public byte nakCode;
			public bool frameError;
    
			/// <summary>
			/// Clears the state of all variables
			/// </summary>
			public void clear()
			{
				ackReceived = false;
				nakReceived = false;
				frameError = false;
				nakCode = 0;
				frameEncoded = false;
				encodedFrame = null;
				frameDecoded = false;
				decodedFrame = null;
			}
		}
    
		/// <summary>
		/// The internal state of the communication
		/// </summary>
		private IhexState m_ihexState;
		
		/// <summary>
		/// Internal variable for read/write timeout
		/// </summary>
		int m_timeout;

        /// <summary>
        /// Internal variable for max retry count
        /// </summary>
        int m_maxRetry;

        /// <summary>
        /// Set when the user cancels the operation
        /// </summary>
        bool m_userCancel;

        /// <summary>
        /// Cancel event being fired
        /// </summary>
        System.Threading.ManualResetEvent m_cancelEvent;

        /// <summary>
        /// Get/Set the read/write timeout
        /// </summary>
        public int Timeout
        {
            get { return m_timeout; }
            set
            {
                // The waits in this class pass a fixed 3000 ms; this value only reaches the
                // stream's ReadTimeout.
                m_timeout = value;
                if (m_commStream != null)
                {
                    m_commStream.ReadTimeout = value;
                }
            }
        }

        /// <summary>
        /// Key property to set the number of maximum retry attempts.
        /// </summary>
        public int MaxRetry
        {
            get { return m_maxRetry; }
            // This is the number of resends after the first attempt. The default 3 gives up to 4
            // attempts per record.
            set { m_maxRetry = value; }
        }

        /// <summary>
        /// Gets/Sets the user cancel status
        /// </summary>
        public bool UserCancel
        {
            get { return m_userCancel; }
            set { m_userCancel = value; }
        }

        public System.Threading.ManualResetEvent CancelEvent
        {
            get { return m_cancelEvent; }
            set { m_cancelEvent = value; }
        }

		// The Host Command protocol
		private IhexCodec m_codec;
		
		// The underlying stream for os access
		private Stream m_commStream;

		/// <summary>
		/// Get/Set the interface codec
		/// </summary>
		public IhexCodec Codec
		{
			get { return m_codec; }
			set
			{
                // The old codec is unhooked first so its events no longer write into this state.
                // Removal works because delegates for the same method and target compare equal.
                unregisterCodecEventHandlers(m_codec);
				m_codec = value;
                registerCodecEventHandlers(m_codec);
				// Flags and frames captured from the old codec are discarded.
				m_ihexState.clear();
			}
		}

		/// <summary>
		/// Get/Set the interface stream
		/// </summary>
		public Stream CommStream
		{
			get { return m_commStream; }
			set { m_commStream = value; }
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_codec">Frame decoder/encoder.</param>
		/// <param name="_commStream">The underlying stream for os access.</param>
		public IhexCommandLayer(IhexCodec _codec, Stream _commStream)
		{
			m_codec = _codec;
			m_commStream = _commStream;
			// This throws if _commStream is null, or if the stream cannot time out.
			m_commStream.ReadTimeout = 3000; // Note: hardcoded value!!!
			registerCodecEventHandlers(m_codec);
			m_cancelEvent = new System.Threading.ManualResetEvent(false);
			m_ihexState = new IhexState();
			m_timeout = 3000;
			m_maxRetry = 3;
            m_userCancel = false;
		}

        /// <summary>
        /// Register evnet handler
        /// </summary>
        /// <param name="_codec"></param>
        private void registerCodecEventHandlers(IhexCodec _codec)
        {
            if (_codec != null)
            {
                _codec.FrameDecoded += new FrameCallback(m_codec_FrameDecoded);
                _codec.FrameEncoded += new FrameCallback(m_codec_FrameEncoded);
                _codec.FrameAck += new AckCallback(m_codec_FrameAck);
                _codec.FrameNak += new NakCallback(m_codec_FrameNak);
                _codec.FrameError += new FrameCallback(m_codec_FrameError);
            }
        }

        /// <summary>
        /// Unregister event handler
        /// </summary>
        /// <param name="_codec"></param>
        private void unregisterCodecEventHandlers(IhexCodec _codec)
        {
            if (_codec != null)
            {
                _codec.FrameDecoded -= new FrameCallback(m_codec_FrameDecoded);
                _codec.FrameEncoded -= new FrameCallback(m_codec_FrameEncoded);
                _codec.FrameAck -= new AckCallback(m_codec_FrameAck);
                _codec.FrameNak -= new NakCallback(m_codec_FrameNak);
                _codec.FrameError -= new FrameCallback(m_codec_FrameError);
            }
        }

        /// <summary>
        /// Abort the codec and flag that we had a user cancel
        /// </summary>
        public void Abort()
	    {
	        m_userCancel = true;
            // Setting the event wakes any pending wait. The read then returns -1 and the operation
            // gives up.
            m_cancelEvent.Set();
	    }

        /// <summary>
        /// Interface method to send data to the device 
        /// </summary>
        /// <param name="_command">Command to send.</param>
        /// <param name="_receiveBuffer">Buffer for received information</param>
        /// <param name="_bytesReceived">Number of bytes received</param>
        /// <returns>True if successful</returns>
        public bool SendCommandReceiveData(ICommand _command, byte[] _receiveBuffer, out int _bytesReceived)
        {
            _bytesReceived = 0;
            m_ihexState.clear();
            m_userCancel = false;
            m_cancelEvent.Reset();

            // Encode reports its result through FrameEncoded, which fills
            // m_ihexState.encodedFrame.
            m_codec.Encode(0, _command.ToBuffer());
            
            if (m_ihexState.frameEncoded == false)
                return false;

            SortedDictionary<ushort, IhexRecord> recordDictionary = new SortedDictionary<ushort,IhexRecord>();
            IhexRecord ihexRecord = new IhexRecord();

            if (sendRecord(m_cancelEvent, m_ihexState.encodedFrame) == false)
                return false;

            // A data record that arrived in the same read as the ACK has already been decoded; it
            // is stored and acknowledged here.
            if (m_ihexState.frameDecoded == true)
            {
                // FromBuffer copies the data out, so the record stays valid after the codec reuses
                // its input buffer.
                ihexRecord = (IhexRecord)ihexRecord.FromBuffer(m_ihexState.decodedFrame);
                recordDictionary.Add(ihexRecord.Address, ihexRecord);

                //clear state machine
                m_ihexState.clear();
                // The state is cleared first so that frameEncoded below reflects only this ACK.
                m_codec.SendACK();

                if (m_ihexState.frameEncoded == true)
                {
                    write(m_ihexState.encodedFrame, m_cancelEvent, 3000);
                }
            }

            // Records are read until one of type CommandCode.EOF arrives. That record is not
            // stored.
            while (true)
            {
                if (receiveRecord(m_cancelEvent, out ihexRecord) == false)
                    return false;

                if (ihexRecord.Type == (byte)CommandCode.EOF)
                    break;//end of the response

                // The indexer is used so that a record resent at the same address replaces the
                // earlier copy instead of throwing.
                recordDictionary[ihexRecord.Address] = ihexRecord;
            }

            int sum = 0;
            // Records are concatenated in ascending address order, whatever their arrival order.
            // Addresses only order them and gaps are not filled. Example: 16 bytes at 0x0010 and
            // 16 at 0x0000 give 32 bytes, with 0x0000 first.
            foreach (IhexRecord ihr in recordDictionary.Values)
            {
                // Output stops at the end of _receiveBuffer, and later records contribute 0 bytes.
                int chunkLen = _receiveBuffer.Length - sum;
                chunkLen = Math.Min(chunkLen, ihr.Length);
                Buffer.BlockCopy(ihr.Data, 0, _receiveBuffer, sum, chunkLen);

                sum += chunkLen;
            }

            _bytesReceived = sum;
            return true;
        }


        /// <summary>
        /// Returns the ACK status of the sent command.
        /// </summary>
        /// <param name="_command">The command to be sent.</param>
        /// <returns>True if and ACK is returned</returns>
        public bool SendCommandReceiveAck(ICommand _command)
        {
            m_ihexState.clear();
            m_userCancel = false;
            m_cancelEvent.Reset();

            m_codec.Encode(0, _command.ToBuffer());
            // True only if an ACK arrives within the retry budget.
            if (m_ihexState.frameEncoded == true)
                return sendRecord(m_cancelEvent, m_ihexState.encodedFrame);

            return false;
        }

        /// <summary>
        /// Simply sends the command. No response are expected.
        /// </summary>
        /// <param name="_command">Command to send.</param>
        /// <returns>True if the send succeeds.</returns>
        public bool SendCommandWithoutAck(ICommand _command)
        {
            m_ihexState.clear();
            m_userCancel = false;
            m_cancelEvent.Reset();

            m_codec.Encode(0, _command.ToBuffer());
            // Sent once, with no retry and no reply read.
            if (m_ihexState.frameEncoded == true)
                return write(m_ihexState.encodedFrame, m_cancelEvent, 3000);

            return false;
        }

        //Call back functions
        #region Callback Functions
        /// <summary>
        /// Callback function when received a valid IHEX record.
        /// </summary>
        /// <param name="_job">The job that this call back is for</param>
        /// <param name="_data">Data received</param>
        private void m_codec_FrameDecoded(int _job, byte[] _data)
        {
            // The codec raises its events synchronously inside Encode and Decode, so these flags
            // are set by the time those calls return.
            m_ihexState.decodedFrame = _data;
            m_ihexState.frameDecoded = true;
        }

        /// <summary>
        /// Callback function when received a IHEX NAK.
        /// </summary>
        /// <param name="_job">The job that this call back is for</param>
        /// <param name="_code">Code received</param>
        private void m_codec_FrameNak(int _job, byte _code)
        {
            m_ihexState.nakCode = _code;
            m_ihexState.nakReceived = true;
        }

        /// <summary>
        /// Callback function when received a IHEX ACK.
        /// </summary>
        /// <param name="_job">The job that this call back is for</param>
        private void m_codec_FrameAck(int _job)
        {
            m_ihexState.ackReceived = true;
        }

        /// <summary>
        /// Callback function when a IHEX frame is encoded.
        /// </summary>
        /// <param name="_job">The job that this call back is for</param>
        /// <param name="_data">Encoded data</param>
        private void m_codec_FrameEncoded(int _job, byte[] _data)
        {
            m_ihexState.encodedFrame = _data;
            m_ihexState.frameEncoded = true;
        }

        /// <summary>
        /// Callback function when a received frame is corrupted.
        /// </summary>
        /// <param name="_job">The job that this call back is for</param>
        /// <param name="_data">Data corrupted. </param>
        private void m_codec_FrameError(int _job, byte[] _data)
        {
            m_ihexState.frameError = true;
        }

        #endregion


        /// <summary>
        /// Send record and wait for response.  The record is resent on NAK or timeout
        /// until the retry count is used up.
        /// </summary>
        /// <param name="_cancelEvent">Cancel Event to MRE</param>
        /// <param name="_record">IHEX record to send.</param>
        private bool sendRecord(EventWaitHandle _cancelEvent, byte[] _record)
        {
            // A read may return only part of a frame. The codec keeps its state across Decode
            // calls, so a frame split over reads still completes.
            byte[] buffer = new byte[100];

            // For example, MaxRetry 3 gives up to 4 writes.
            int tryCount = m_maxRetry + 1;
            do
            {
                // A failed write ends the loop at once without using further retries.
                if (write(_record, _cancelEvent, 3000) == false)
                    break;

                //Expect ack, NAK or EOF
                while (true)
                {
                    int bytesReceived = read(buffer, _cancelEvent, 3000);
                    if (bytesReceived < 0)
                        return false;

                    // A zero-byte read ends this attempt and counts against the retries, as does a
                    // NAK below. -1 means the user cancelled and gives up immediately.
                    if (bytesReceived == 0)// time out
                        break;

                    // The flags are cleared per chunk so they describe only the bytes just
                    // decoded. Other traffic keeps the loop reading.
                    m_ihexState.clear();
                    m_codec.Decode(buffer, bytesReceived);
                    if (m_ihexState.ackReceived)
                        return true;
                    if (m_ihexState.nakReceived == true)
                        break;
                }
                tryCount--;
            }while (tryCount > 0);

            return false;
        }

        /// <summary>
        /// Receive a record and sent an ACK to the connected device.
        /// </summary>
        /// <param name="_cancelEvent">Cancel code to MRE</param>
        /// <param name="_record"></param>
        private bool receiveRecord(EventWaitHandle _cancelEvent, out IhexRecord _record)
        {
            _record = new IhexRecord();
            // The codec answers each decoded record with an ACK through FrameEncoded, and that ACK
            // is written back below.
            byte[] buffer = new byte[200];

            int tryCount = m_maxRetry + 1;
            do
            {
                while (true)
                {
                    int bytesReceived = read(buffer, _cancelEvent, 3000);
                    if (bytesReceived < 0)
                        return false;

                    if (bytesReceived == 0)// time out
                        break;

                    m_ihexState.clear();
                    m_codec.Decode(buffer, bytesReceived);

                    // Only a decoded record ends the wait. Partial or rejected frames keep reading
                    // until a zero-byte read uses up a try.
                    if (m_ihexState.frameDecoded)
                    {
                        _record = (IhexRecord)_record.FromBuffer(m_ihexState.decodedFrame);

                        fireReceiveStatus(_record.Address, _record.Length);

                        // The status event fires before the ACK is written to the device.
                        if (m_ihexState.frameEncoded == true)
                        {
                            return write(m_ihexState.encodedFrame, _cancelEvent, 3000);
                        }

                        return true;
                    }
                }
                tryCount--;
            }while (tryCount > 0);

            return false;
        }

        private void asyncReadCallback(IAsyncResult _ar)
        {
            ((Stream)_ar.AsyncState).EndRead(_ar);
        }

        private int read(byte[] _buffer, EventWaitHandle _cancelEvent, int _timeout)
        {
            // The stream is passed as state so the cancel path can call EndRead on it later.
            IAsyncResult asyncResult = m_commStream.BeginRead(_buffer, 0, _buffer.Length, null, m_commStream);
            if (waitForAsyncOperation(asyncResult, _cancelEvent, _timeout) == false)
            {
                // On cancel the pending read is left running. A one-shot wait calls EndRead when
                // it completes, and -1 is returned at once. On plain timeout EndRead below blocks
                // until the read finishes.
                if (this.UserCancel)
                {
                    // Do not wait for the pending read, end it when the stream returns
                    ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, delegate { asyncReadCallback(asyncResult); }, null, -1, true);
                    return -1;
                }
            }
            return m_commStream.EndRead(asyncResult);
        }

        private bool write(byte[] _buffer, EventWaitHandle _cancelEvent, int _timeout)
        {
            IAsyncResult asyncResult = m_commStream.BeginWrite(_buffer, 0, _buffer.Length, null, null);
            if (waitForAsyncOperation(asyncResult, _cancelEvent, _timeout) == false)
            {
                if (this.UserCancel)
                {
                    // EndWrite blocks until the write completes, even on cancel.
                    m_commStream.EndWrite(asyncResult);
                    return false;
                }
            }
            m_commStream.EndWrite(asyncResult);
            return asyncResult.IsCompleted;
        }

        private bool waitForAsyncOperation(IAsyncResult _async, EventWaitHandle _cancelEvent, int _timeout)
        {
            // Cancel is at index 0. WaitAny returns the lowest signalled index, so cancel wins
            // when both are set.
            WaitHandle[] waitHandle = new WaitHandle[] { _cancelEvent, _async.AsyncWaitHandle };
            Clock clock = new Clock(true);

            // The wait polls in 100 ms slices until _timeout ms have elapsed by clock. It returns
            // true only when the operation completes.
            while (clock.TotalMilliseconds < _timeout)
            {
                int wait = WaitHandle.WaitAny(waitHandle, 100, false);
                if (wait == 0)
                    break;
                else if (wait == 1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Fire an event whenever data is received
        /// </summary>
        /// <param name="_address"></param>
        /// <param name="_size"></param>
        private void fireReceiveStatus(ushort _address, int _size)
        {
            if (DataReceiveStatus != null)
            {
                this.DataReceiveStatus(this, new DataReceiveStatusEventArgs(_address, _size));
            }
        }
	}
}
