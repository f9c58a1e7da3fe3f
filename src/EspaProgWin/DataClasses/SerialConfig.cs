/*
 * Groups the default serial parameters of an output protocol: baud rate, data bits, parity, stop
 * bits and minimum delay, each one a plain settable property.
 */
namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Standard-Schnittstellenparameter eines Ausgabeprotokolls
    /// </summary>
    public class SerialConfig
    {
        public int Baudrate { get; set; }
        public int DataBits { get; set; }
        public ParityBits ParityBits { get; set; }
        public StopBits StopBits { get; set; }
        public int MinDelay { get; set; }
    }
}
