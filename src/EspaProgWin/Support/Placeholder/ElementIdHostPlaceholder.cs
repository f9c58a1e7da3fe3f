using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class ElementIdHostPlaceholder
    /// </summary>
    public class ElementIdHostPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.ELEMID_HOST_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("ElementId-Host-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Element-ID des Objektes, Host-Teil");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.ElementIdHost; }
        }
    }
}
