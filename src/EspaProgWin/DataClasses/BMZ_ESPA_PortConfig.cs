namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Einstellungen einer seriellen Schnittstelle (BMZ- bzw. Ausgabe-Port)
    /// </summary>
    public class BMZ_ESPA_PortConfig
    {
        public int Baudrate { get; set; }
        public byte DataBits { get; set; }
        public ParityBits Parity { get; set; }
        public StopBits StopBit { get; set; }
        public byte PortAdress { get; set; }
        public uint Flags { get; set; }
    }
}
