using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class AddressTextPlaceholder
    /// </summary>
    public class AddressTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.ADDRESS_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Adress-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Text der BMZ für die Elementadresse.");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.AddressText; }
        }
    }
}
