namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Umsetzung eines Zeichens in das Byte, das auf dem Ausgabeprotokoll gesendet wird
    /// </summary>
    public class CharacterConversion
    {
        private readonly char m_originalCharacter;
        private readonly byte m_convertedCharacterByteValue;

        public CharacterConversion(char _originalCharacter, byte _convertedByte)
        {
            m_originalCharacter = _originalCharacter;
            m_convertedCharacterByteValue = _convertedByte;
        }

        public char OriginalCharacter
        {
            get { return m_originalCharacter; }
        }

        public byte ConvertedCharacterByteValue
        {
            get { return m_convertedCharacterByteValue; }
        }
    }
}
