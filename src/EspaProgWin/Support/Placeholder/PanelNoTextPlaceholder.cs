/*
 * Supplies the placeholder for the panel number. It pairs PANELNO_CHAR with Type.PanelNoText and,
 * with the inherited text rule, is written as "[Z]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    public class PanelNoTextPlaceholder : Placeholder
    {
        public override char GetChar()
        {
            return Placeholder.PANELNO_CHAR;
        }

        public override string GetLabelText()
        {
            return new multiLanguage._Text("PanelNo-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Zentralennummer der BMZ");
        }

        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.PanelNoText; }
        }
    }
}
