/*
 * Holds one element text, keyed by panel, zone, detector, device type and event code. Every key
 * except DeviceType is fixed at construction. Instances sort by those keys in that order and clone
 * shallowly.
 */
using System;

namespace EspaProgWin.DataClasses
{
    public class ElementText : IComparable<ElementText>, IComparable, ICloneable
    {
        private readonly EventCodes m_eventCode;
        /// <summary>
        /// This is the only key that is not readonly, so DeviceType can change after construction,
        /// and that also moves where the element sorts.
        /// </summary>
        private DeviceType m_deviceType;
        private readonly byte m_panel;
        private readonly uint m_zone;
        private readonly ushort m_detector;
        /// <summary>
        /// Starts as an empty string, so the parameterless constructor never leaves Text null. The
        /// other constructor stores whatever it is given, including null.
        /// </summary>
        private readonly string m_text = "";

        public ElementText()
        {
        }

        public ElementText(EventCodes _eventCode, DeviceType _deviceType, byte _panel, uint _zone, ushort _detector, string _text)
        {
            m_eventCode = _eventCode;
            m_deviceType = _deviceType;
            m_panel = _panel;
            m_zone = _zone;
            m_detector = _detector;
            m_text = _text;
        }

        public EventCodes EventCode
        {
            get { return m_eventCode; }
        }

        public DeviceType DeviceType
        {
            get { return m_deviceType; }
            set { m_deviceType = value; }
        }

        public byte Panel
        {
            get { return m_panel; }
        }

        public uint Zone
        {
            get { return m_zone; }
        }

        public ushort Detectror
        {
            get { return m_detector; }
        }

        public string Text
        {
            get { return m_text; }
        }

        /// <summary>
        /// Sortierung nach Zentrale, Gruppe, Melder, Gerätetyp und Ereigniscode
        /// </summary>
        public int CompareTo(ElementText _other)
        {
            // A null other sorts first. Otherwise each key decides only when all earlier keys tie,
            // e.g. panel 1 zone 5 sorts before panel 1 zone 12 whatever their detectors are.
            if (_other == null)
                return 1;
            int result = m_panel.CompareTo(_other.m_panel);
            if (result == 0)
                result = m_zone.CompareTo(_other.m_zone);
            if (result == 0)
                result = m_detector.CompareTo(_other.m_detector);
            if (result == 0)
                result = m_deviceType.CompareTo(_other.m_deviceType);
            if (result == 0)
                result = m_eventCode.CompareTo(_other.m_eventCode);
            return result;
        }

        public int CompareTo(object _obj)
        {
            // Arguments that are not an ElementText become null through the as-cast and so compare
            // as 1.
            return CompareTo(_obj as ElementText);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
