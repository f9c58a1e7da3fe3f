/*
 * Supplies the CodeText placeholder, which its description gives as the generated text of the
 * event code. It pairs CODE_CHAR with Type.CodeText, the zero value of the enum, and keeps the
 * inherited text rule, so it is written as "[C]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class CodeTextPlaceholder
    /// </summary>
    public class CodeTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.CODE_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Code-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Generierter Text des Ereigniscodes (über EspaProg-Win manipulierbar).");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            // The getter always returns the same enum value, so every instance of this class
            // reports the same Id.
            get { return Placeholder.Type.CodeText; }

        }
    }
}
