using IntelHexComm.Structures;

namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Der allgemeine KDF-Datensatz ('S') mit den Eingangseinstellungen des Protokolls
    /// </summary>
    public class ExtendedConfigBits
    {
        public Kdf.TKDAllgemein TkdAllgemein;
    }
}
