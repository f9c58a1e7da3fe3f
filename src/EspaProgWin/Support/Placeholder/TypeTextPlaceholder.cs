using EspaProgWin;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// TypeText multiplaceholder class definition.
    /// </summary>
    public class TypeTextPlaceholder : Placeholder
    {
        /// <summary>
        /// ASCII char representing this placeholder.
        /// </summary>
        public override char GetChar() { return Placeholder.TYPE_CHAR; }

        /// <summary>
        /// Label Suffix Text for Placeholder
        /// </summary>
        public override string GetLabelText() { return (multiLanguage._Text)"Element-Typ-Text"; }

        /// <summary>
        /// Description Text for Placeholder
        /// </summary>
        public override string GetDescriptionText() { return (multiLanguage._Text)"Text der BMZ für die Art des Elements."; }

        /// <summary>
        /// Enumeration Id.
        /// </summary>
        public override Placeholder.Type Id { get { return Placeholder.Type.TypeText; } }
    }
}
