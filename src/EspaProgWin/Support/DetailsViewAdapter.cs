/*
 * Presents a key/value pair as a two-column list row, Key then Value, with the columns taken from
 * the Parameter enum. A default pair has null strings, so GetText maps null or empty to "" for
 * both columns. GetWidth lets the key column fit itself while fixing the value column width, and
 * Clone binds a new adapter to each pair shown.
 */
using System;
using System.Collections.Generic;
using ObjectList;

namespace EspaProgWin.Support
{
    public class DetailsViewAdapter : StandardViewAdapter<KeyValuePair<string, string>>
    {
        private KeyValuePair<string, string> m_element;

        static private readonly Array ParameterValues = Enum.GetValues(typeof(Parameter));

        private enum Parameter
        {
            Key,
            Value
        };

        public DetailsViewAdapter()
            : this(new KeyValuePair<string, string>())
        {
        }

        public DetailsViewAdapter(KeyValuePair<string, string> _element)
            : base(Enum.GetValues(typeof(Parameter)))
        {
            m_element = _element;
        }

        public override string GetText(int _parameter)
        {
            switch ((Parameter)_parameter)
            {
                case Parameter.Key:
                    return (string.IsNullOrEmpty(m_element.Key) ? "" : m_element.Key);

                case Parameter.Value:
                    return (string.IsNullOrEmpty(m_element.Value) ? "" : m_element.Value);
            }
            return "";
        }

        /// <summary>
        /// -1 requests auto fit; the value column is fixed at 500 so long texts do not widen the
        /// list.
        /// </summary>
        public override int GetWidth(int _parameter)
        {
            switch ((Parameter)_parameter)
            {
                case Parameter.Key:
                    return -1; // Auto fit

                case Parameter.Value:
                    return 500;

                default:
                    return -1; // Auto fit
            }
        }

        public override IViewAdapter<KeyValuePair<string, string>> Clone(KeyValuePair<string, string> _object)
        {
            return (new DetailsViewAdapter(_object));
        }
    }
}
