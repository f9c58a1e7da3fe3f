/*
 * Holds address, port and login for the ESPA-X output. The three strings start empty, not null.
 */
namespace EspaProgWin.DataClasses
{
    public class EspaXConfig
    {
        public string Address { get; set; }
        public ushort Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public EspaXConfig()
        {
            Address = Username = Password = "";
        }
    }
}
