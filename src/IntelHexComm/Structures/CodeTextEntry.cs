/*
 * Read-only pair of a code number and its text for ISysText. The number is the numeric value of
 * the Codes member passed in.
 */
namespace IntelHexComm.Structures
{
    /// <summary>
    /// Vorgabe-Codetext (KDF-Datensatz 'X')
    /// </summary>
    public class CodeTextEntry : ISysText
    {
        private readonly ushort m_nummer;
        private readonly string m_text;

        public CodeTextEntry(Codes _code, string _text)
        {
            m_nummer = (ushort)_code;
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
