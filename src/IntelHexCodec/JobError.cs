/*
 * Job error codes, all negative, running from -1 to -4.
 */
namespace IntelHexCodec {
    /// <summary>
    /// JobError definitions
    /// </summary>
    public enum JobError : int {
        NoJob = -1,
        MsgToSmall = -2,
        CrcFailure = -3,
        WrongLength = -4
    }
}
