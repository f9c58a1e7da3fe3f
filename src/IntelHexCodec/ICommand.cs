namespace IntelHexCodec {
    /// <summary>
    /// An ICommand implementations give direct access to a corresponding IntelHex command.
    /// </summary>
    public interface ICommand {
        byte[] ToBuffer();
        ICommand FromBuffer(byte[] _data);
    }
}
