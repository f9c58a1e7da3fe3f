/*
 * Holds mail server, port, authentication byte, login and sender for mail output. The four strings
 * start empty, and port and authentication start at zero.
 */
namespace EspaProgWin.DataClasses
{
    public class SMTPConfig
    {
        public string Server { get; set; }
        public ushort Port { get; set; }
        public byte Authentication { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Sender { get; set; }

        public SMTPConfig()
        {
            Server = Username = Password = Sender = "";
        }
    }
}
