/*
 * Gives the whole program static access to the main view and the services it owns. MainWindow and
 * DeviceRequestInterface are plain settable slots; the four provider properties read straight
 * through MainWindow, so they throw NullReferenceException until MainWindow has been assigned.
 * Text rule editing works on a copy: CreateTextRuleEditForm clones the main view's TextRuleHelper
 * for the form, and only StoreNewTextRuleHelperSettings hands a helper back to the main view.
 */
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.Protocol.Settings.OutputSettings;
using EspaProgWin.Forms;
using EspaProgWin.UserControls;
using System.Windows.Forms;

using USBCS;
using EspaProgWin.Transfer;
using EspaProgWin.DataClasses;

namespace EspaProgWin.Support
{
	static public class MyApplication
	{
        static public EspaProgWin.UserControls.MainView MainWindow { get; set; }

		static public IUsbDeviceRequest DeviceRequestInterface { get; set; }

		static public IProtocolSpecificDataProvider ProtocolDataProvider
		{
			get
			{
				return (MainWindow.ProtocolDataProvider);
			}
		}

        static public IProtocolDataSelector ProtocolDataSelector
        {
            get
            {
                return (MainWindow.ProtocolDataSelector);
            }
        }

        static public IOutputSettingsProvider OutputSettingsProvider
        {
            get
            {
                return (MainWindow.OutputSettingsProvider);
            }
        }

        static public IOutputSettingsProvider StandardSettingsProvider
        {
            get
            {
                return (MainWindow.StandardSettingsProvider);
            }
        }

		/// <summary>
		/// The helper is cloned so that editing the rule in the form leaves the main view's helper
		/// untouched until it is stored; without a main window null is returned and callers must
		/// check for it.
		/// </summary>
		static public TextRuleEditForm CreateTextRuleEditForm(string _textRule)
		{
            if (MainWindow != null)
            {
                TextRuleHelper textRuleHelper = (TextRuleHelper)MainWindow.GetTextRuleHelper().Clone();
                textRuleHelper.TextRule = _textRule;
                return (new TextRuleEditForm(textRuleHelper, MainWindow.espaConfig, MainWindow.ProtocolDataProvider.GetSupportedTextPlaceholder()));
            }
            else return null;
		}

		/// <summary>
		/// Does nothing when no main window is set, so the settings are dropped rather than kept
		/// for later.
		/// </summary>
		static public void StoreNewTextRuleHelperSettings(TextRuleHelper _textRuleHelper)
		{
            if (MainWindow != null)
            {
                MainWindow.SetTextRuleHelper(_textRuleHelper);
            }
		}
	}
}
