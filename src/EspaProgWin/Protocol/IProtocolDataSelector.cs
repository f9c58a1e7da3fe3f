namespace EspaProgWin.Protocol {
    public enum ProtocolTypes {
        None = 0,
        FS20,
        Bosch,
        EDP,
        Expert,
        Notifier,
        ICP2,
        Esser,
        Sigmasys,
        Integral,
        Minimax,
        IHD,
        IhdDetectomat,
        NSC
    }

    /// <summary>
    /// Implementations of this interface are the base of the protocoll selector module info file. 
    /// An IProtocollDataSelector implementation is a factory which produces specific IProtocoll data provider instances.
    /// </summary>
    public interface IProtocolDataSelector {
        string DeviceNameString { get; set; }
        string ProtocolString { get; set; }
        ProtocolTypes ProtocolType { get; }
        byte ProtocolNumber { get; set; }

        IProtocolSpecificDataProvider GetProtocolDataProvider();
        string[] GetSupportedProtocolStrings();
    }
}
