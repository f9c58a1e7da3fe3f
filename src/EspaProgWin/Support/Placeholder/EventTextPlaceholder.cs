using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class EventTextPlaceholder
    /// </summary>
    public class EventTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.EVENT_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Ereignis-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Beschreibungstext der BMZ für die Art des Ereignisses.");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.EventText; }
        }
    }
}
