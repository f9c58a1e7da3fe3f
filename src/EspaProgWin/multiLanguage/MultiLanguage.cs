/*
 * Fills control texts with strings looked up by control name, and keeps a table of default strings
 * keyed by the names of MultiLanguageString values. ApplyOnControl walks a control tree depth
 * first. For each control whose name starts with btn or lab, it converts the name to _Text, whose
 * constructor fetches the text through MainWindow._Text, and assigns the result to the control's
 * Text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EspaProgWin.multiLanguage
{
    public class MultiLanguageDefaultStrings
    {
        // das ist ein Singleton
        static MultiLanguageDefaultStrings instance;
        Dictionary<string, string> dictionary;

        public MultiLanguageDefaultStrings()
        {
            dictionary = new Dictionary<string, string>();
            Add(MultiLanguageString.none, "");
            Add(MultiLanguageString.titCallingNumber, "");
        }

        public void Add(MultiLanguageString key, string value)
        {
            // Keys are stored as the enum member's name, the same strings Verify compares against
            // Enum.GetNames; adding a key twice throws ArgumentException.
            dictionary.Add(key.ToString(), value);
        }

        static public string Get(MultiLanguageString key)
        {
            if (instance == null)
            {
                instance = new MultiLanguageDefaultStrings();
            }
            string result = null;

            return result;
        }

        public void Verify()
        {
            string[] keys = Enum.GetNames(typeof(MultiLanguageString));
            foreach(string k in keys)
            {
                if (!dictionary.ContainsKey(k))
                {
                }
            }
        }
        
    }
    class MultiLanguageSupport
    {
        static bool HasToApplyOnControl(Control control)
        {
            // The prefix match is case-sensitive, so a control named "Btn1" keeps its text, though
            // its children are still visited.
            return control.Name.StartsWith("btn") || control.Name.StartsWith("lab");
        }

        public static void ApplyOnControl(Control control)
        {
            if (HasToApplyOnControl(control))
            {
                control.Text = (_Text) control.Name;
            }
            // Recursion reaches nested containers such as panels and group boxes at any depth.
            foreach (Control child in control.Controls)
            {
                ApplyOnControl(child);
            }
        }
    }
    class _Text
    {
        string m_value = null;
        public _Text(string _key)
        {
            m_value = MainWindow._Text(_key);
        }

        public override string ToString()
        {
            return m_value;
        }

        /// <summary>
        /// Lets a _Text be assigned directly to a string property, as ApplyOnControl does.
        /// </summary>
        public static implicit operator string(_Text _text)
        {
            return _text.ToString();
        }
        public static explicit operator _Text(string _key)
        {
            return new _Text(_key);
        }
        public static explicit operator _Text(MultiLanguageString _key)
        {
            return new _Text(_key.ToString());
        }
    }
}
