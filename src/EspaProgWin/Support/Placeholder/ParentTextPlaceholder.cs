using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class ParentTextPlaceholder
    /// </summary>
    public class ParentTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.PARENT_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Eltern-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Kundentext der BMZ für die Elternebene des Elements.");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.ParentText; }
        }
    }
}
