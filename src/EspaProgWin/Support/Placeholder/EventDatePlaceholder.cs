using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class EventDatePlaceholder
    /// </summary>
    public class EventDatePlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.EVENTDATE_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Event-Date-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Datum des Auftretens des Ereingisses");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.EventDate; }
        }
    }
}
