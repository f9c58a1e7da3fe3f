using System;
using System.Collections.Generic;

namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Basisklasse für die Anzeige-Texte der Werte eines Enums. Die abgeleiteten Klassen tragen
    /// die Texte in ihrem statischen Konstruktor mit AddTypeMapping ein.
    /// </summary>
    public abstract class EnumToString<T>
    {
        private static readonly Dictionary<T, string> s_texts = new Dictionary<T, string>();
        private static readonly List<T> s_values = new List<T>();

        private readonly T m_value;

        protected EnumToString(T _value)
        {
            m_value = _value;
        }

        protected EnumToString(object _enumValue)
            : this((T)_enumValue)
        {
        }

        protected static void AddTypeMapping(string _text, T _value)
        {
            if (!s_texts.ContainsKey(_value))
                s_values.Add(_value);
            s_texts[_value] = _text;
        }

        protected static TDerived[] GetValues<TDerived>(Predicate<T> _predicate, Func<T, TDerived> _create)
        {
            List<TDerived> result = new List<TDerived>();
            foreach (T value in s_values)
            {
                if (_predicate == null || _predicate(value))
                    result.Add(_create(value));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Der eingetragene Text des Wertes, sonst der Name des Enum-Wertes
        /// </summary>
        public string ToString<TEnum>()
        {
            string text;
            if (s_texts.TryGetValue(m_value, out text))
                return text;
            return m_value.ToString();
        }

        public override string ToString()
        {
            return ToString<T>();
        }
    }
}
