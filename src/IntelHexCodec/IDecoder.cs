namespace IntelHexCodec {

    /// <summary>
    /// Interface of a basic IntelHex decoder.
    /// </summary>
    public interface IDecoder {
        bool put(byte _b);
        byte get();
        void reset();
    }
}
