/*
 * Describes one editable output setting: its id, its name, the kind of input it takes, a hint, its
 * current value and a list of items. The two shorter constructors chain into the full one. Leaving
 * out the hint gives an empty string, and leaving out the items gives an empty list.
 */
using System.Collections.Generic;
using IntelHexComm.Structures;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class OutputSettingsDefinition : ProtocolSettings
    {
        public enum DefinitionType { Selection, Number, Boolean, Textrule, Textbox, Textline }

        public SettingsId Id
        { get; set; }
        public string Name
        { get; set; }
        public DefinitionType Type
        { get; set; }
        public string Hint
        { get; set; }
        public List<string> Items
        { get; set; }

        public OutputSettingsDefinition(SettingsId _id, string _name, DefinitionType _type, string _value)
            : this(_id, _name, _type, _value, "")
        {
        }

        public OutputSettingsDefinition(SettingsId _id, string _name, DefinitionType _type, string _value, string _hint)
            : this(_id, _name, _type, _value, _hint, new List<string>())
        {
        }

        public OutputSettingsDefinition(SettingsId _id, string _name, DefinitionType _type, string _value, string _hint, List<string> _items)
        {
            Id = _id;
            Name = _name;
            Type = _type;
            // Value is inherited from ProtocolSettings and replaces the empty string that its
            // constructor set.
            Value = _value;
            Hint = _hint;
            // Copies the caller's list, so later changes to it do not reach this definition. A
            // null list throws ArgumentNullException here.
            Items = new List<string>(_items);
        }
    }
}
