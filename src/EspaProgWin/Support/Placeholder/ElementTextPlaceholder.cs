using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class ElementTextPlaceholder
    /// </summary>
    public class ElementTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.ELEMENT_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Element-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Kundentext der BMZ für das Element.");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.ElementText; }
        }
    }
}
