/*
 * Supplies the Appearance placeholder. It provides the char, label and description that the base
 * Placeholder contract requires, and reports Type.Appearance as its Id. It keeps the inherited
 * text rule, so it is written as its char in brackets, "[M]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class AppearancePlaceholder
    /// </summary>
    public class AppearancePlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.APPEARANCE_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            // The method returns a _Text object where a string is required, so it relies on an
            // implicit conversion from _Text to string.
            return new multiLanguage._Text("Event-Appearance-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Kennzeichen für das Auftreten (Kommen) oder Verschwinden (Gehen) des Ereignisses.");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.Appearance; }
        }
    }
}
