/*
 * Selects one input protocol from a fixed table and hands out that protocol's data provider, name,
 * type and number. The constructor copies the table into a dictionary keyed by protocol type. The
 * protocol can then be chosen by name, by a device name whose second underscore-separated part is
 * the protocol name, or by number. Each setter first clears the current selection and then takes
 * the first entry that matches. When nothing matches, the getters return an empty string,
 * ProtocolTypes.None, 255 or a new default provider.
 */
using System.Collections.Generic;

namespace EspaProgWin.Protocol
{
    public class DefaultProtocolDataSelector : IProtocolDataSelector
    {
        /// <summary>
        /// The current selection. Null means the last name or number lookup matched nothing.
        /// </summary>
        private ProtocolInfo m_protocolInfo;
        private Dictionary<ProtocolTypes, ProtocolInfo> m_infoMap = new Dictionary<ProtocolTypes,ProtocolInfo>();
        /// <summary>
        /// Each entry pairs a type, a number, a display name and one provider instance, so each
        /// selector creates its providers once and hands out the same instance on every call. Types
        /// must be unique because they become dictionary keys. Numbers need not be: IHD and IHD
        /// Detectomat both use 41.
        /// </summary>
        private ProtocolInfo[] m_allProtocols = new ProtocolInfo[] {
            new ProtocolInfo(ProtocolTypes.Bosch,          33, "BOSCH",          new BoschDataProvider()),
            new ProtocolInfo(ProtocolTypes.EDP,            42, "EDP",            new EdpDataProvider()),
            new ProtocolInfo(ProtocolTypes.Expert,         37, "EXPERT",         new ExpertDataProvider()),
            new ProtocolInfo(ProtocolTypes.FS20,           44, "FS20",           new Fs20DataProvider()),
            new ProtocolInfo(ProtocolTypes.ICP2,           29, "ICP2",           new ICP2DataProvider()),
            new ProtocolInfo(ProtocolTypes.Notifier,       34, "NOTIFIER",       new NotifierDataProvider()),
            new ProtocolInfo(ProtocolTypes.Esser,           0, "ESSER",          new EsserDataProvider()),                        
            new ProtocolInfo(ProtocolTypes.Sigmasys,       30, "SIGMASYS",       new SigmasysDataProvider()),
            new ProtocolInfo(ProtocolTypes.Integral,       38, "INTEGRAL",       new IntegralDataProvider()),
            new ProtocolInfo(ProtocolTypes.Minimax,        32, "MINIMAX",        new MinimaxDataProvider()),
            new ProtocolInfo(ProtocolTypes.IHD,            41, "IHD",            new IhdDataProvider()),            
            new ProtocolInfo(ProtocolTypes.IhdDetectomat,  41, "IHD Detectomat", new IhdDetectomatDataProvider()),            
            new ProtocolInfo(ProtocolTypes.NSC,            50, "NSC",            new NscDataProvider())            
        };

        private string m_deviceNameString = "";

        public DefaultProtocolDataSelector()
        {
            foreach (ProtocolInfo info in m_allProtocols)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so a duplicate type
                // in the table makes construction fail.
                m_infoMap.Add(info.ProtocolType, info);
            }
        }

        public string ProtocolString
        {
            get 
            {
                if (m_protocolInfo != null)
                { return m_protocolInfo.ProtocolString; }
                return "";
            }
            set
            {
                // Cleared first so that an unknown name leaves no selection instead of keeping the
                // previous one. Both sides are upper-cased, so "bosch" selects "BOSCH". A null
                // value throws at ToUpper.
                m_protocolInfo = null;
                foreach (ProtocolInfo info in m_infoMap.Values)
                {
                    if (info.ProtocolString.ToUpper() == value.ToUpper())
                    { m_protocolInfo = info; break; }
                }
            }
        }

        public string DeviceNameString
        {
            get { return m_deviceNameString; }
            set
            {
                m_deviceNameString = value;
                // For example, "Panel_bosch_2" becomes "PANEL_BOSCH_2" and splits into PANEL,
                // BOSCH and 2. Only the second part is used, so ProtocolString receives "BOSCH".
                string[] devNameParts = m_deviceNameString.ToUpper().Split(new[] { '_' });
                if (devNameParts.Length > 1)
                {
                    ProtocolString = devNameParts[1];
                }
                else
                {
                    // With no underscore there is no second part. The empty protocol string
                    // matches no entry and clears the selection.
                    ProtocolString = "";
                }
            }
        }

        public ProtocolTypes ProtocolType
        {
            get { return m_protocolInfo != null ? m_protocolInfo.ProtocolType : ProtocolTypes.None; }
        }

        public byte ProtocolNumber
        {
            // 255 stands for no selection. Setting 255 matches no entry, so reading back still
            // gives 255.
            get { return (byte)(m_protocolInfo != null ? m_protocolInfo.ProtocolNumber : 255); }
            set
            {
                m_protocolInfo = null;
                foreach (ProtocolInfo info in m_infoMap.Values)
                {
                    // The first match in enumeration order wins. For 41 this picks one of the two
                    // IHD entries, and only a name lookup can tell them apart.
                    if (info.ProtocolNumber == value)
                    { m_protocolInfo = info; break; }
                }
            }
        }

        public IProtocolSpecificDataProvider GetProtocolDataProvider()
        {
            if (m_protocolInfo != null)
            { return m_protocolInfo.DataProvider; }
            // With no selection, every call builds a new default provider instead of returning a
            // shared one.
            return new ProtocolSpecificDataProvider();
        }

        public string[] GetSupportedProtocolStrings()
        {
            List<string> protocolList = new List<string>();
            // The order follows the dictionary's enumeration order, not an explicit sort.
            foreach (ProtocolInfo info in m_infoMap.Values)
            {
                protocolList.Add(info.ProtocolString);
            }
            return protocolList.ToArray();
        }

        /// <summary>
        /// A plain holder for one table row. Nothing here checks that its values are consistent.
        /// </summary>
        private class ProtocolInfo
        {
            public ProtocolTypes ProtocolType { get; set; }
            public byte ProtocolNumber { get; set; }
            public string ProtocolString { get; set; }
            public IProtocolSpecificDataProvider DataProvider { get; set; }

            public ProtocolInfo(ProtocolTypes _protocolType, byte _protocolNo, string _protocolString, IProtocolSpecificDataProvider _dataProvider)
            {
                ProtocolType = _protocolType;
                ProtocolNumber = _protocolNo;
                ProtocolString = _protocolString;
                DataProvider = _dataProvider;
            }
        }
    }
}
