/*
 * Holds the static IP settings as a byte plus five address strings. Every string starts empty, so
 * unset fields are never null.
 */
namespace EspaProgWin.DataClasses
{
    public class IPConfig
    {
        public byte StaticIP { get; set; }
        public string StaticIPAddress { get; set; }
        public string StaticSubnetMask { get; set; }
        public string StaticDefaultGateway { get; set; }
        public string StaticPrimaryDNS { get; set; }
        public string StaticSecondaryDNS { get; set; }

        public IPConfig()
        {
            StaticIPAddress = StaticSubnetMask = StaticDefaultGateway = StaticPrimaryDNS = StaticSecondaryDNS = "";
        }
    }
}
