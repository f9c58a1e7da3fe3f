/*
 * Holds a text tied to one event code as a mutable pair. The parameterless constructor starts it
 * at Kein_Ereignis with an empty text.
 */
namespace EspaProgWin.DataClasses
{
    public class SysText
    {
        private EventCodes m_eventCode;
        private string m_text;


        public EventCodes EventCode
        {
            get
            {
                return m_eventCode;
            }
            set
            {
                m_eventCode = value;
            }
        }

        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value;
            }
        }

        public SysText(EventCodes _code, string _text)
        {
            this.m_eventCode = _code;
            this.m_text = _text;
        }

        /// <summary>
        /// Chains to the two-argument constructor so the defaults are set in one place.
        /// </summary>
        public SysText()
            : this( EventCodes.Kein_Ereignis, "")
        {
        }

    }
}
