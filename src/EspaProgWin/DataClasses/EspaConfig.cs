/*
 * Collects the ESPA output settings of one configuration: plain values, a flag word whose bits are
 * read through three properties, and one settings object per output protocol plus the character
 * conversions. Those sub-objects and the list are created once and exposed only through getters,
 * so callers change them in place and never replace them. The last region carries the general
 * settings from record 'S'.
 */
using System.Collections.Generic;
using IntelHexComm.Structures;

namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// ESPA-Einstellungen (KDF-Datensatz 'K') und die allgemeinen Einstellungen aus dem Datensatz 'S'
    /// </summary>
    public class EspaConfig
    {
        private ushort m_flags;
        private readonly IPConfig m_clientIPConfig = new IPConfig();
        private readonly ModemPrinterConfig m_modemPrinterConfig = new ModemPrinterConfig();
        private readonly SMSConfig m_smsConfig = new SMSConfig();
        private readonly SMTPConfig m_smtpConfig = new SMTPConfig();
        private readonly SOSAccessConfig m_sosAccessConfig = new SOSAccessConfig();
        private readonly EspaXConfig m_espaXConfig = new EspaXConfig();
        private readonly ExtendedConfigBits m_extendedConfigBits = new ExtendedConfigBits();
        private readonly List<CharacterConversion> m_characterConversions = new List<CharacterConversion>();

        public EspaConfig()
        {
            // The three text settings start as empty strings, not null. EspaComTimeout starts at
            // 120000, and the other numeric settings start at zero and the booleans at false.
            DefaultTextRule = "";
            AppearanceText = "";
            DisappearanceText = "";
            EspaComTimeout = 120000;
        }

        #region KDF-Datensatz 'K'

        /// <summary>
        /// Raw flag word. MonitorOutputInterface, EspaWithoutAck and WaitPanelText each test one
        /// Kdf bit of it and have no setters, so writing Flags is the only way to change them.
        /// </summary>
        public ushort Flags
        {
            get { return m_flags; }
            set { m_flags = value; }
        }

        public byte EspaAdress { get; set; }
        public ushort MessagePause { get; set; }
        public ushort TextWaitTime { get; set; }
        public string DefaultTextRule { get; set; }
        public uint EspaComTimeout { get; set; }
        public sbyte Timezone { get; set; }
        public bool AutoDST { get; set; }
        public uint RefreshEventTime { get; set; }
        public byte OutputProtocolCode { get; set; }
        public string AppearanceText { get; set; }
        public string DisappearanceText { get; set; }

        public IPConfig ClientIPConfig
        {
            get { return m_clientIPConfig; }
        }

        public ModemPrinterConfig ModemPrinterConfig
        {
            get { return m_modemPrinterConfig; }
        }

        public SMSConfig SMSConfig
        {
            get { return m_smsConfig; }
        }

        public SMTPConfig SMTPConfig
        {
            get { return m_smtpConfig; }
        }

        public SOSAccessConfig SOSAccessConfig
        {
            get { return m_sosAccessConfig; }
        }

        public EspaXConfig EspaXConfig
        {
            get { return m_espaXConfig; }
        }

        /// <summary>
        /// Zeichenumsetzungen (KDF-Datensätze 'Y')
        /// </summary>
        public List<CharacterConversion> CharacterConversions
        {
            // Returns the live list, so adding or removing entries changes this configuration
            // directly.
            get { return m_characterConversions; }
        }

        public bool MonitorOutputInterface
        {
            get { return (m_flags & Kdf.ESPAKONFIG_UEBERWACHUNG) != 0; }
        }

        public bool EspaWithoutAck
        {
            get { return (m_flags & Kdf.ESPAKONFIG_OHNE_ACK) != 0; }
        }

        public bool WaitPanelText
        {
            get { return (m_flags & Kdf.ESPAKONFIG_WARTE_BMZTEXT) != 0; }
        }

        /// <summary>
        /// Derived rather than stored: a RefreshEventTime of zero is what switches refreshing off.
        /// </summary>
        public bool RefreshEvents
        {
            get { return RefreshEventTime != 0; }
        }

        public bool EspaSlave { get; }
        public bool ShowPlannumber { get; }

        #endregion

        #region KDF-Datensatz 'S'

        public bool ShowEventDescriptionText { get; set; }
        public bool LeadingZeros { get; set; }
        public bool RefreshOnReset { get; set; }
        public bool AppsioErrIsNoSysErr { get; set; }
        public Sonderversion Sonderversion { get; set; }

        /// <summary>
        /// Returns the one shared instance, so writes to its public TkdAllgemein field land in this
        /// configuration.
        /// </summary>
        public ExtendedConfigBits ExtendedConfigBits
        {
            get { return m_extendedConfigBits; }
        }

        #endregion
    }
}
