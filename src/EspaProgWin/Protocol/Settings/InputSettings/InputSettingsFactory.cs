using System;

namespace EspaProgWin.Protocol.Settings.InputSettings
{
    public static class InputSettingsFactory
    {
        /// <summary>
        /// Creates a new BIT setting for the standard OptionFlags property
        /// </summary>
        /// <param name="_bitmask">The bit mask.</param>
        /// <returns>A new instance of the BIT setting.</returns>
        public static InputSettingsDefinition CreateOptionFlagsSetting(
            uint _bitmask, 
            string _text,
            string _hint)
        {
            return new BitInputSetting("OptionFlags1", 0, _bitmask, _text, _hint);
        }

        /// <summary>
        /// Creates a new dummy bit setting.
        /// </summary>
        /// <param name="_index"></param>
        /// <param name="_bitmask">The bit mask.</param>
        /// <returns>A new instance of the BIT setting.</returns>
        public static InputSettingsDefinition CreateDummyBitSetting(
            int _index,
            uint _bitmask,
            string _text,
            string _hint)
        {
            return new BitInputSetting("dummy", _index, _bitmask, _text, _hint);
        }

        /// <summary>
        /// Creates a new dummy value setting.
        /// </summary>
        /// <param name="_index"></param>
        /// <returns>A new instance of the VALUE setting.</returns>
        public static InputSettingsDefinition CreateDummyValueSetting(
            int _index,
            string _text,
            string _hint)
        {
            return new NumberInputSetting("dummy", 255, _index, _text, _hint);
        }

        /// <summary>
        /// Creates a new BIT setting for the standard EspaXConfig.Sys property
        /// </summary>
        /// <param name="_bitmask">The bit mask.</param>
        /// <returns>A new instance of the BIT setting.</returns>
        public static InputSettingsDefinition CreateSysBitSetting(int _index, uint _bitmask, string _text, string _hint)
        {
            return new BitInputSetting("Sys", _index, _bitmask, _text, _hint);
        }


        /// <summary>
        /// Creates a new BIT setting for the standard lkgdisp handling flag
        /// </summary>
        /// <param name="_bitmask">The bit mask.</param>
        /// <returns>A new instance of the BIT setting.</returns>
        public static InputSettingsDefinition CreateLkgdispSetting(uint _bitmask, string _text, string _hint)
        {
            return new BitInputSetting("lkgdisp", 0, _bitmask, _text, _hint);
        }

        /// <summary>
        /// Creates a new VALUE setting for the standard SIO protecol check
        /// </summary>
        /// <returns>A new instance of the VALUE setting.</returns>
        public static InputSettingsDefinition CreateSioProtChkSetting(string _text, string _hint)
        {
            return new NumberInputSetting("SIOProtChk", 255, 0, _text, _hint);           
        }

        public static InputSettingsDefinition CreateActionSetting(Action<object> action, string actionText, object actionParam, string _text, string _hint)
        {
            return new ActionInputSetting(action, actionText, actionParam, _text, _hint);
        }
    }
}
