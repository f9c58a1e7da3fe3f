/*
 * An input setting that carries a callback, its text and an argument instead of a stored device
 * value, so it neither reads raw bytes nor contributes a value.
 */
using System;
using System.Linq;

namespace EspaProgWin.Protocol.Settings.InputSettings
{
    public class ActionInputSetting : InputSettingsDefinition
    {
        public Action<object> Action { get; set; }

        public string ActionText { get; set; }

        public object ActionParam { get; set; }

        public ActionInputSetting(Action<object> action, string actionText, object actionParam, string text, string hint)
            : base("", DefinitionType.Action, 0 , 0, text, hint )
        {
            Action = action;
            ActionText = actionText;
            ActionParam = actionParam;
        }

        public override uint GetValueBasedOnPrevious(uint _prevValue)
        {
            // values are not re-set
            return 0;
        }

        public override void InitValueFromRawBytes(uint _rawBytes)
        {
            // values are not read from device as there is not corresponding value;
        }
    }
}
