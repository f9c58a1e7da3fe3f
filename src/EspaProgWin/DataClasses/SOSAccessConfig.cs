/*
 * Holds address, port, password, interval and transmitter data for SOS Access output. All five
 * strings start empty, and port and interval start at zero.
 */
namespace EspaProgWin.DataClasses
{
    public class SOSAccessConfig
    {
        public string Address { get; set; }
        public ushort Port { get; set; }
        public string Password { get; set; }
        public byte Interval { get; set; }
        public string TransmitterType { get; set; }
        public string TransmitterCode { get; set; }
        public string EventCode { get; set; }

        public SOSAccessConfig()
        {
            Address = Password = TransmitterType = TransmitterCode = EventCode = "";
        }
    }
}
