/*
 * Holds the GSM modem setup, PIN and service number for SMS output plus a flag for GSM fault
 * messages. The strings start empty.
 */
namespace EspaProgWin.DataClasses
{
    public class SMSConfig
    {
        public string GSMModemInitSequence { get; set; }
        public string PIN { get; set; }
        public string ServiceNumber { get; set; }
        public bool SuppressGsmFaultMessage { get; set; }

        public SMSConfig()
        {
            GSMModemInitSequence = PIN = ServiceNumber = "";
        }
    }
}
