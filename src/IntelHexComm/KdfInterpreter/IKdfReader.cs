/*
 * Takes a KDF byte buffer in and reports the outcome as a bool.
 */
namespace IntelHexComm.KdfInterpreter {
    public interface IKdfReader {
        bool ReadKdf(byte[] _kdf);
    }
}
