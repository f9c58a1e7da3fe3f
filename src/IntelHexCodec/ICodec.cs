/*
 * Encodes jobs and decodes input buffers, reporting decoded, encoded, failed, NAK and ACK frames
 * through events.
 */
namespace IntelHexCodec {

    public interface ICodec {
        void Encode(int _job, byte[] _data);
        bool Decode(byte[] _input, int _size);

        event FrameCallback FrameDecoded;
        event FrameCallback FrameEncoded;
        event FrameCallback FrameError;
        event NakCallback FrameNak;
        event AckCallback FrameAck;
    }
}
