/*
 * Supplies the placeholder for the element's grandparent-level text, one level above the
 * parent-text placeholder. It pairs GRANDPARENT_CHAR with Type.GrandparentText and keeps the
 * inherited text rule, so it is written as "[G]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class GrandparentTextPlaceholder
    /// </summary>
    public class GrandparentTextPlaceholder : Placeholder
    {
        /// <summary>
        /// Gets Char.
        /// </summary>
        public override char GetChar()
        {
            return Placeholder.GRANDPARENT_CHAR;
        }

        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public override string GetLabelText()
        {
            return new multiLanguage._Text("Großeltern-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Kundentext der BMZ für die Großelternebene des Elements.");
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.GrandparentText; }
        }
    }
}
