/*
 * Supplies the placeholder for the generated standard object output of an element. Its description
 * says this output combines other values, such as the type text and the address text. It pairs
 * OBJECT_CHAR with Type.ObjectText and keeps the inherited rule "[O]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class ObjectTextPlaceholder
    /// </summary>
    public class ObjectTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.OBJECT_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Objekt-Text");
        }

        public override string GetDescriptionText()
        {
            // The description is two parts joined by CR LF, so it shows on two lines.
            return new multiLanguage._Text("Generierte Standardausgabe für die Objekt-Informationen des Elements,") + "\r\n" +
                new multiLanguage._Text("(für Melder z.B. Gruppe/Melder, sonst eine Kombination aus Typ-Text und Adress-Text).");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.ObjectText; }
        }
    }
}
