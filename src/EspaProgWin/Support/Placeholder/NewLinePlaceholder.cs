/*
 * Supplies the placeholder for a line break, which its description gives as CR followed by LF. It
 * pairs NEWLINE_CHAR with Type.NewLine and uses the inherited text rule, so it is written as
 * "[N]".
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    public class NewLinePlaceholder : Placeholder
    {
        public override char GetChar()
        {
            return Placeholder.NEWLINE_CHAR;
        }
        public override string GetLabelText()
        {
            return new multiLanguage._Text("NewLine-Text");
        }

        public override string GetDescriptionText()
        {
            return new multiLanguage._Text("Zeilenumbruch ([CR][LF])");
        }

        public override Placeholder.Type Id
        {
            get { return Placeholder.Type.NewLine; }
        }
    }
}
