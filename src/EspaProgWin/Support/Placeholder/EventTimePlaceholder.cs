using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class EventTimePlaceholder
    /// </summary>
    public class EventTimePlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.EVENTTIME_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Event-Time-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Zeit des Auftretens des Ereignisses");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.EventTime; }
        }
    }
}
