/*
 * Supplies the placeholder for one arbitrary byte written in hex, from 00 to FF. It overrides the
 * text rule because the char alone is not enough here: a two-digit hex value must follow the char
 * inside the brackets.
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class HexCodePlaceholder
    /// </summary>
    public class HexCodePlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.HEXCODE_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("HexCode-Text");
        }

        public override string GetDescriptionText()
        {
            // The description is two parts joined by CR LF, so it shows on two lines.
            return new multiLanguage._Text("Beliebiger Hexadezimalwert für 1 Byte (00...FF)") + "\r\n" +
                   new multiLanguage._Text("z.B. \"[X1F]\" fuer 0x1F");
        }


        /// <summary>
        /// Gets TextRule.
        /// </summary>
        public override string GetTextRule()
        {
            // Builds a sample rule from the char X and 0x21 formatted as two uppercase hex digits,
            // which gives "[X21]".
            return string.Format("[{0}{1:X2}]", GetChar(), 0x21);
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.HexCode; }
        }
    }
}
