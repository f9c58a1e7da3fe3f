/*
 * Settings control contract: a border toggle and the current value as a string.
 */
using System.Windows.Forms;

namespace EspaProgWin.UserControls.SettingsControls {
    public interface ISettingsControl {
        bool Border { get; set; }
        string GetValueAsString();
    }
}
