/*
 * Collects key/value text pairs for the AlarmDetails dialog and its CSV export, shaping each key
 * and value by a set of option flags before it is stored. All convenience overloads and
 * FromStringTable end in the three-argument Add, which applies the flags in a fixed order.
 * DefaultOptions, trimming both sides with translation of the key and a colon after it, applies
 * wherever no options are given.
 */
using System;
using System.Collections.Generic;

namespace EspaProgWin.Support
{
    /// <summary>
    /// Repräsentiert ein *Details*-Element für den AlarmDetails-Dialog.
    /// 
    /// Ein Element ist ein Eintrag (parameter, value) für den CSV-Export des
    /// AlarmDetails-Dialoges.
    /// </summary>
    public class Details : List<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Flags combine bitwise; absent flags mean the key is translated and given a colon, while
        /// the value is left untranslated and nothing is trimmed or indented.
        /// </summary>
        [Flags]
        public enum Options
        {
            DontTranslateKey    = 1 << 0,
            TranslateValue      = 1 << 1,
            DontAddColon        = 1 << 2,
            TrimKey             = 1 << 3,
            TrimValue           = 1 << 4,
            Indent              = 1 << 5
        };

        public Details()
        {
        }

        static public Options DefaultOptions()
        {
            return (Options.TrimKey | Options.TrimValue);
        }

        public void AddTranslateValue(string _parameter, string _value)
        {
            Add(_parameter, _value, DefaultOptions() | Options.TranslateValue );
        }

        public void AddBool(string _parameter, bool _value)
        {
            AddBool(_parameter, _value, DefaultOptions());
        }

        /// <summary>
        /// The value flag for translation is always forced on here, so "Ja"/"Nein" are translated
        /// whatever options the caller passes.
        /// </summary>
        public void AddBool(string _parameter, bool _value, Options _options)
        {
            string text = _value ? "Ja" : "Nein";

            Add(_parameter, text, _options | Options.TranslateValue);
        }

        public void Add(string _parameter, string _value)
        {
            Add(_parameter, _value, DefaultOptions());
        }

        /// <summary>
        /// Order matters: translate, then trim, then colon, then indent, so a trimmed key gets its
        /// colon directly appended and the four-space indent survives because trimming is already
        /// done. Example with DontTranslateKey, TrimKey, TrimValue and Indent: (" Port ", " 5 ") is
        /// stored as ("    Port:", "5").
        /// </summary>
        public void Add(string _parameter, string _value, Options _options)
        {
            string parameter;
            if ((_options & Options.DontTranslateKey) == 0)
            {
                parameter = new multiLanguage._Text(_parameter);
            }
            else
            {
                parameter = _parameter;
            }

            string value;
            if ((_options & Options.TranslateValue) != 0)
            {
                value = new multiLanguage._Text(_value);
            }
            else
            {
                value = _value;
            }

            if ((_options & Options.TrimKey) != 0)
            {
                parameter = parameter.Trim();
            }

            if ((_options & Options.TrimValue) != 0)
            {
                value = value.Trim();
            }

            // An empty key gets no colon, and a key already ending in ':' is not given a second
            // one.
            if ((_options & Options.DontAddColon) == 0)
            {
                if (!string.IsNullOrEmpty(parameter))
                {
                    if (!parameter.EndsWith(":"))
                    {
                        parameter += ":";
                    }
                }
            }

            if ((_options & Options.Indent) != 0)
            {
                parameter = "    " + parameter;
            }

            Add(new KeyValuePair<string, string>(parameter, value));
        }

        static public Details FromStringTable(string[,] _table)
        {
            return FromStringTable(_table, DefaultOptions());
        }

        /// <summary>
        /// Each row supplies column 0 as key and column 1 as value, so a table with fewer than two
        /// columns throws IndexOutOfRangeException.
        /// </summary>
        static public Details FromStringTable(string[,] _table, Options _options)
        {
            Details details = new Details();

            int rows = _table.GetLength(0);
            for (int i = 0; i < rows; i++)
            {
                details.Add(_table[i, 0], _table[i, 1], _options);
            }

            return (details);
        }


    }
}
