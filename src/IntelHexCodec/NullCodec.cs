using System;

namespace IntelHexCodec
{
    public class NullCodec : ICodec
    {
        #region ICodec Members

        /// <summary>
        /// Hands the data unchanged to FrameEncoded subscribers; with no subscribers nothing
        /// happens.
        /// </summary>
        public void Encode(int _job, byte[] _data)
        {
            if (FrameEncoded != null) FrameEncoded(_job, _data);
        }

        public bool Decode(byte[] _input, int _size)
        {
            // notify..
            if (FrameDecoded != null)
            {
                // Copying the first _size bytes gives handlers a frame of exactly that length that
                // does not share storage with _input; a _size beyond _input.Length makes
                // Array.Copy throw.
                byte[] buffer = new byte[_size];
                Array.Copy(_input, buffer, _size);
                FrameDecoded(0, buffer);
            }
            // Returns true whether or not any handler is attached.
            return true;
        }

        // c# event declaration
        public event FrameCallback FrameDecoded;

        public event FrameCallback FrameEncoded;

        public event FrameCallback FrameError;

        public event NakCallback FrameNak;

        public event AckCallback FrameAck;

        #endregion
    }
}
