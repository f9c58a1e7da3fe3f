using EspaProgWin;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// SystemTime multiplaceholder class definition.
    /// </summary>
    public class SystemTimePlaceholder : Placeholder
    {
        /// <summary>
        /// ASCII char representing this placeholder.
        /// </summary>
        public override char GetChar() { return Placeholder.SYSTIME_CHAR; }

        /// <summary>
        /// Label Suffix Text for Placeholder
        /// </summary>
        public override string GetLabelText() { return (multiLanguage._Text)"System-Time-Text"; }

        /// <summary>
        /// Description Text for Placeholder
        /// </summary>
        public override string GetDescriptionText() { return (multiLanguage._Text)"Aktuelle Uhrzeit des Systems"; }

        /// <summary>
        /// Enumeration Id.
        /// </summary>
        public override Placeholder.Type Id { get { return Placeholder.Type.SystemTime; } }
    }
}
