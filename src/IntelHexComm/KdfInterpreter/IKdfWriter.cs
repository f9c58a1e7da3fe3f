/*
 * Produces a KDF byte buffer through an out parameter and reports a bool outcome.
 */
namespace IntelHexComm.KdfInterpreter {
    public interface IKdfWriter {
        bool WriteKdf(out byte[] _kdf);
    }
}
