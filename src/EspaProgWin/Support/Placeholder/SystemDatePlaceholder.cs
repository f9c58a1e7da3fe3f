using EspaProgWin;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// SystemDate multiplaceholder class definition.
    /// </summary>
    public class SystemDatePlaceholder : Placeholder
    {
        /// <summary>
        /// ASCII char representing this placeholder.
        /// </summary>
        public override char GetChar() { return Placeholder.SYSDATE_CHAR; }

        /// <summary>
        /// Label Suffix Text for Placeholder
        /// </summary>
        public override string GetLabelText() { return (multiLanguage._Text)"System-Date-Text"; }

        /// <summary>
        /// Description Text for Placeholder
        /// </summary>
        public override string GetDescriptionText() { return (multiLanguage._Text)"Aktuelles Datum des Systems"; }

        /// <summary>
        /// Enumeration Id.
        /// </summary>
        public override Placeholder.Type Id { get { return Placeholder.Type.SystemDate; } }
    }
}
