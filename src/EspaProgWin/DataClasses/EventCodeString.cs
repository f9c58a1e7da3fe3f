/*
 * Pairs EventCodes values with language text keys built as "#CodeText" plus the value's name.
 * These pairs are registered once in the static constructor, and instances and the filtered
 * GetValues list rely on that mapping.
 */
using System;

namespace EspaProgWin.DataClasses
{
    public class EventCodeString : EnumToString<EventCodes>
    {
        //static constructor initializes enum <-> string lists for all derived classes together as static members
        static EventCodeString()
        {
            foreach (EventCodes e in Enum.GetValues(typeof(EventCodes)))
            {
                // These two values are given no text mapping here.
                if (e == EventCodes.Alle_Ereignisse || e == EventCodes.Kein_Ereignis)
                    continue;

                AddTypeMapping((EspaProgWin.multiLanguage._Text)("#CodeText" + e.ToString()), e);
            }
        }
        
        public EventCodeString(EventCodes _value) : base(_value) { }
        public EventCodeString(object _enumValue) : base(_enumValue) { }

        public static EventCodeString[] GetValues(Predicate<EventCodes> _predicate)
        {
            return GetValues<EventCodeString>(_predicate, e => new EventCodeString(e));
        }
    } 

}
