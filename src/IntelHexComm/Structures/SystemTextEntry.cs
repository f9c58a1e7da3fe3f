/*
 * Holds one fixed system text as an immutable pair of number and text, exposed through ISysText;
 * the TextNumber value is stored as its ushort equivalent.
 */
namespace IntelHexComm.Structures
{
    /// <summary>
    /// Vorgabe-Systemtext (KDF-Datensatz 'D')
    /// </summary>
    public class SystemTextEntry : ISysText
    {
        private readonly ushort m_nummer;
        private readonly string m_text;

        public SystemTextEntry(TextNumber _number, string _text)
        {
            m_nummer = (ushort)_number;
            m_text = _text;
        }

        public ushort Nummer
        {
            get { return m_nummer; }
        }

        public string Text
        {
            get { return m_text; }
        }
    }
}
