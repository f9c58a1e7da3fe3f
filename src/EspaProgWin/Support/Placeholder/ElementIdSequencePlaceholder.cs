/*
 * Supplies the placeholder for the sequence-number part of an element ID; the host part has its
 * own placeholder. It pairs ELEMID_SEQ_CHAR with Type.ElementIdSequenceNo and keeps the inherited
 * text rule, so it is written as "[S]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class ElementIdSequencePlaceholder
    /// </summary>
    public class ElementIdSequencePlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.ELEMID_SEQ_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("ElementId-Seq-Text");
        }

        public override string GetDescriptionText()
        {
            // The description string is passed to _Text unchanged, spelling included.
            return new multiLanguage._Text("Element-ID des Objektes, Sequencenummer-Teil");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.ElementIdSequenceNo; }
        }
    }
}
