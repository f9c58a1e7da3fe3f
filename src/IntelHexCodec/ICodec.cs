namespace IntelHexCodec {
    public delegate void FrameCallback(int _job, byte[] _data);
    public delegate void NakCallback(int _job, byte _code);
    public delegate void AckCallback(int _job);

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
