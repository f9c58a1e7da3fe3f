namespace IntelHexCodec {

    /// <summary>
    /// Interface of a basic IntelHex encoder
    /// </summary>
    public interface IEncoder {
        bool put(byte _b);
        byte get();
        void reset();
    }
}
