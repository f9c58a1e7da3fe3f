/*
 * Supplies column texts for one ElementText, in the order of the Parameter enum: event code,
 * device type, panel, zone, detector and free text. Event code and device type are converted to
 * text and wrapped in multiLanguage._Text, whose string conversion is returned, while the numeric
 * location fields are returned as plain ToString. The parameterless adapter has no element and
 * serves as a template; Clone binds a new one per row.
 */
using System;
using System.Windows.Forms;
using ObjectList;
using EspaProgWin.DataClasses;

namespace EspaProgWin.Support
{
    public class ElementTextViewAdapter : StandardViewAdapter<ElementText>
    {
        private enum Parameter
        {
            Ereigniscode,
            DeviceType,
            Zentrale,
            Gruppe,
            Melder,
            Text
        }

        private ElementText m_elementText;

        public ElementTextViewAdapter() : this(null)
        {
        }

        public ElementTextViewAdapter(ElementText _elementText) : base( Enum.GetValues( typeof(Parameter) ) )
        {
            m_elementText = _elementText;
        }

        public override string GetText(int _parameter)
        {
            // A missing element or an index outside the enum yields "", while the Text column
            // returns the stored string unchanged, null included.
            if (m_elementText == null) return "";
            switch ((Parameter)_parameter)
            {
                case Parameter.Ereigniscode:
                    return (new multiLanguage._Text(m_elementText.EventCode.ToString()));

                case Parameter.DeviceType:
                    return (new multiLanguage._Text(m_elementText.DeviceType.ToString()));

                case Parameter.Zentrale:
                    return (m_elementText.Panel.ToString());

                case Parameter.Gruppe:
                    return (m_elementText.Zone.ToString());

                case Parameter.Melder:
                    return (m_elementText.Detectror.ToString());

                case Parameter.Text:
                    return (m_elementText.Text);
            }

            return "";
        }

        public override IViewAdapter<ElementText> Clone(ElementText _object)
        {
            return (new ElementTextViewAdapter(_object));
        }
    }
}
