/*
 * Turns program data (receivers, receiver groups, protocol IDs, serial port and network settings,
 * input settings, message preferences and USB device version info) into label/value rows, list
 * view items and text for the Windows Forms UI. Each public method is a standalone static
 * converter that reads its argument and builds a new result, with no shared state and no call
 * order. Most row builders fill a Details collection, sometimes from a two-column string table via
 * Details.FromStringTable. German and English labels and several values pass through
 * multiLanguage._Text, and unknown enum values show as "?".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.DataClasses;
using ObjectList;

namespace EspaProgWin.Support
{
    /// <summary>
    /// Tranforms objects which contain real data into printable (meaningful) strings.
    /// </summary>
    public static class DataDisplayHelper
    {
        /// <summary>
        /// Runs the key through multiLanguage._Text before storing the pair, so the key is
        /// converted to text while the value is kept exactly as given.
        /// </summary>
        private static void AddDetails(List<KeyValuePair<string, string>> _details, string _key, string _value)
        {
            _details.Add(new KeyValuePair<string, string>(new multiLanguage._Text(_key), _value));
        }

        /// <summary>
        /// Reads column 0 of each row as the key and column 1 as the value, keeping row order; any
        /// further columns are ignored, and a table with zero rows yields an empty list.
        /// </summary>
        public static List<KeyValuePair<string, string>> BuildDetailsListFromTable(string[,] _detailsTable)
        {
            List<KeyValuePair<string, string>> details = new List<KeyValuePair<string, string>>();

            int rows = _detailsTable.GetLength(0);
            for (int i = 0; i < rows; i++)
            {
                AddDetails(details, _detailsTable[i, 0], _detailsTable[i, 1]);
            }

            return details;
        }

        public static string PagerToDescription(Pager _pager)
        {
            // The labels are padded with spaces so the colons line up when the text is shown in a
            // fixed-width font; each line ends with "\n".
            string description = MainWindow._Text("Receiver name               : ") + _pager.PagerName + "\n";
            description += MainWindow._Text("Receiver target             : ") + _pager.PagerPhoneNumber + "\n";

            return description;
        }

        public static Details PagerToDetailsList(Pager _pager)
        {
            Details details = new Details();
            details.Add("Receiver name", _pager.PagerName);
            details.Add("Receiver target", _pager.PagerPhoneNumber);
            return details;
        }

        public static ListViewItem PagerToListViewItem(Pager _pager)
        {
            ListViewItem item = new ListViewItem();
            item.Text = _pager.PagerName;
            item.SubItems.Add(_pager.PagerPhoneNumber);
            item.ImageIndex = 2;	// icon of PAGER
            return item;
        }

        /// <summary>
        /// The sub-item lists every receiver name followed by "; ", so receivers "A" and "B" give
        /// "A; B; " with a trailing separator, and an empty group gives "".
        /// </summary>
        public static ListViewItem PagerGroupToListViewItem(PagerGroup _group)
        {
            ListViewItem item = new ListViewItem();
            string pagers = "";
            item.Text = _group.GroupName;
            foreach (Pager pager in _group.Pagers)
            {
                pagers += pager.PagerName + "; ";
            }
            item.SubItems.Add(pagers);
            item.ImageIndex = 5;	// icon of PAGER-GROUP
            return item;
        }

        /// <summary>
        /// Builds the same "; "-joined receiver string as PagerGroupToListViewItem, but returns the
        /// rows as a plain key/value list rather than a list view item.
        /// </summary>
        public static List<KeyValuePair<string, string>> PagerGroupToDetailsCsv(PagerGroup _group)
        {
            Details details = new Details();
            details.Add("Gruppenname:", _group.GroupName);
            string pagers = "";
            _group.Pagers.ForEach(p => pagers += p.PagerName + "; ");
            details.Add("Receiver:", pagers);
            return details;
        }

        /// <summary>
        /// Maps a protocol ID to its display name; the names must stay identical to those in
        /// OutputProtocolIdFromString so the two methods reverse each other. Any unlisted ID gives
        /// an empty string.
        /// </summary>
        public static string OutputProtocolToString(byte p)
        {
            switch (p)
            {
                case ProtocolVersion.Version_CSDL: return "CSDL";
                case ProtocolVersion.Version444: return "ESPA 4.4.4";
                case ProtocolVersion.Version_ESPAX: return "ESPA-X";
                case ProtocolVersion.Version_SMS: return "SMS";
                case ProtocolVersion.Version_MAIL: return "SMTP/Mail";
                case ProtocolVersion.Version_SOS_Access_II: return "SOS-Access";
                case ProtocolVersion.Version_MODEM: return "Modem/Printer";
                default: return "";
            }
        }

        /// <summary>
        /// Reverses OutputProtocolToString and matches the exact, case-sensitive name; any other
        /// text, including surrounding spaces, returns 0.
        /// </summary>
        public static int OutputProtocolIdFromString(string p)
        {
            switch (p)
            {
                case "CSDL": return ProtocolVersion.Version_CSDL;
                case "ESPA 4.4.4": return ProtocolVersion.Version444;
                case "ESPA-X": return ProtocolVersion.Version_ESPAX;
                case "SMS": return ProtocolVersion.Version_SMS;
                case "SMTP/Mail": return ProtocolVersion.Version_MAIL;
                case "SOS-Access": return ProtocolVersion.Version_SOS_Access_II;
                case "Modem/Printer": return ProtocolVersion.Version_MODEM;
                default: return 0;
            }
        }

        /// <summary>
        /// Trims each entry and skips empty or whitespace-only ones, so { " SMS ", "", "CSDL" }
        /// yields two IDs. Unrecognised names are not dropped; they add 0 to the result.
        /// </summary>
        public static int[] GetOutputProtocolIdsFromStrings(string[] arr)
        {
            List<int> outputIdsList = new List<int>();
            foreach (string outputString in arr)
            {
                string trimmedString = outputString.Trim();
                if (!String.IsNullOrEmpty(trimmedString))
                {
                    outputIdsList.Add(DataDisplayHelper.OutputProtocolIdFromString(trimmedString));
                }
            }
            return outputIdsList.ToArray();
        }

        public static Details SerialPortConfigToDetails(BMZ_ESPA_PortConfig _portConfig)
        {
            string parity;
            // Parity labels are German text passed through multiLanguage._Text; a value outside
            // the five listed cases shows as "?".
            switch (_portConfig.Parity)
            {
                case ParityBits.even:
                    parity = new multiLanguage._Text("Gerade");
                    break;
                case ParityBits.odd:
                    parity = new multiLanguage._Text("Ungerade");
                    break;
                case ParityBits.none:
                    parity = new multiLanguage._Text("Keine");
                    break;
                case ParityBits.zero:
                    parity = new multiLanguage._Text("Null");
                    break;
                case ParityBits.one:
                    parity = new multiLanguage._Text("Eins");
                    break;
                default:
                    parity = "?";
                    break;
            }

            string stopBits;
            // Stop-bit values are plain numbers and are not translated; an unlisted value shows as
            // "?".
            switch (_portConfig.StopBit)
            {
                case StopBits.one:
                    stopBits = "1";
                    break;
                case StopBits.onePointFive:
                    stopBits = "1.5";
                    break;
                case StopBits.two:
                    stopBits = "2";
                    break;
                default:
                    stopBits = "?";
                    break;
            }

            // Each row pairs a label with its value in the two-column layout that
            // Details.FromStringTable reads.
            string[,] details = {
								{ "Baudrate", _portConfig.Baudrate.ToString() },
								{ "Parität", parity },
								{ "Datenbits", _portConfig.DataBits.ToString() },
								{ "Stoppbits", stopBits }
							};
            return Details.FromStringTable(details);
        }

        public static Details InputSettingsToDetails(List<InputSettingsDefinition> _settings)
        {
            Details details = new Details();

            // Rows are added in list order, one for each setting, labelled with the setting's own
            // Text.
            foreach (InputSettingsDefinition setting in _settings)
            {
                string valueString = setting.Value;
                switch (setting.Type)
                {
                    // Number values and any type not listed here are shown exactly as stored.
                    case InputSettingsDefinition.DefinitionType.Number:
                        break;
                    case InputSettingsDefinition.DefinitionType.Character:
                        // Character values are wrapped in single quotes, so A is shown as 'A',
                        // which makes spaces and punctuation visible.
                        valueString = string.Format("'{0}'", valueString);
                        break;
                    case InputSettingsDefinition.DefinitionType.Bit:
                        // Bit values are shown as translated "Ja" or "Nein", based on
                        // ValueToBoolean instead of the raw stored string.
                        valueString = setting.ValueToBoolean() ? new multiLanguage._Text("Ja") : new multiLanguage._Text("Nein");
                        break;
                    default:
                        break;
                }
                details.Add(setting.Text, valueString);
            }

            return (details);
        }

        /// <summary>
        /// Which rows appear depends on the protocol: the text wait-time row and the timezone rows
        /// are added only when the provider's ProtocolNeedsTextWaitTime and ProtocolNeedsTimezone
        /// flags are set. All other rows are always present, in a fixed order.
        /// </summary>
        public static Details MessagePreferencesToDetails(EspaConfig config, IProtocolSpecificDataProvider _protocolData)
        {
            Details details = new Details();

            details.Add("Text-Regel", config.DefaultTextRule);
            details.Add("Kennzeichen Kommend-Ereignis", config.AppearanceText);
            details.Add("Kennzeichen Gehend-Ereignis", config.DisappearanceText);

            string messagePause = string.Format("{0} {1}", config.MessagePause, new multiLanguage._Text("Millisekunden"));
            details.Add("Wartezeit zwischen versandten Meldungen", messagePause);

            if (_protocolData.ProtocolNeedsTextWaitTime)
            {
                string textWaitTime;
                // The wait time in seconds is shown only when waiting is on, for example "Ja (5
                // Sekunden)"; otherwise only "Nein" is shown.
                if (config.WaitPanelText)
                    textWaitTime = new multiLanguage._Text("Ja") + string.Format(" ({0} {1})", config.TextWaitTime, new multiLanguage._Text("Sekunden"));
                else
                    textWaitTime = new multiLanguage._Text("Nein");
                details.Add("Verzögerung bis Zusatztext der Zentrale eintrifft", textWaitTime);
            }

            string refreshEvents;
            // Follows the same Ja-with-duration or Nein pattern, using RefreshEventTime in
            // seconds.
            if (config.RefreshEvents)
                refreshEvents = new multiLanguage._Text("Ja") + string.Format(" ({0} {1})", config.RefreshEventTime, new multiLanguage._Text("Sekunden"));
            else
                refreshEvents = new multiLanguage._Text("Nein");
            details.Add("Meldungen zyklisch erneut ausgeben", refreshEvents);

            details.AddBool("Meldungen nach Reset erneut ausgeben", config.RefreshOnReset);
            details.AddBool("Objekt-Text wird mit Vornullen generiert", config.LeadingZeros);
            details.AddBool("Störung am Ausgangsprotokoll nicht zur BMZ signalisieren", config.AppsioErrIsNoSysErr);

            if (_protocolData.ProtocolNeedsTimezone)
            {
                details.AddBool("Auto switch Daylight Saving Time", config.AutoDST);

                // The sign is chosen separately and the number goes through Math.Abs, so -2 gives
                // "GMT-2", 3 gives "GMT+3" and 0 gives "GMT+0", with no doubled minus sign.
                string timeZone = string.Format("{0}{1}{2}", new multiLanguage._Text("GMT"), (config.Timezone >= 0) ? "+" : "-", Math.Abs(config.Timezone));
                details.Add("Zeitzone:", timeZone);
            }

            return (details);
        }

        public static Details DeviceVersionInfoToDetails(global::USBCS.UsbDeviceInfo _device)
        {
            Details details = new Details();

            // A null device, or one whose Information is not a DeviceVersionInfo, yields an empty
            // Details instead of an error.
            if (_device != null)
            {
                if (_device.Information is EspaProgWin.Transfer.DeviceVersionInfo)
                {
                    EspaProgWin.Transfer.DeviceVersionInfo info = (EspaProgWin.Transfer.DeviceVersionInfo)_device.Information;
                    // Rows with an empty key and value act as spacers between the USB, BIOS,
                    // firmware and configuration groups. Each group shows "?" when its Received
                    // flag is false, so only data actually received from the device is displayed.
                    // Sizes get a translated "Bytes" suffix.
                    string[,] fields = { 
										{"USB serial:",	_device.Serial },
										{ "", ""},
										{"Device Type:", info.ReceivedBiosInfo ? info.HardwareName : "?"},
										{"BIOS Version:", info.ReceivedBiosInfo ? info.BootloaderVersion : "?"},
										{ "", ""},
										{"Firmware Name:", info.ReceivedFirmwareVersion ? info.DeviceNameString : "?"},
										{"Firmware Version:", info.ReceivedFirmwareVersion ? info.DeviceVersionString : "?"},
										{"Firmware Date:", info.ReceivedFirmwareVersion ? info.DeviceVersionDate : "?"},
										{ "", ""},
										{"CFG Used:", info.ReceivedKdfLength ? (info.KdfLength.ToString() + " " + new multiLanguage._Text("Bytes")) : "?"},
										{"CFG Maximum:", info.ReceivedKdfLength ? (info.KdfMax.ToString() + " " + new multiLanguage._Text("Bytes")) : "?"}
									};
                    details.AddRange(Details.FromStringTable(fields));
                }
            }

            return (details);
        }

        public static Details IPConfigToDetails(IPConfig iPConfig)
        {
            Details details = new Details();

            // Any nonzero StaticIP selects the static layout, which has one mode row followed by
            // five indented address rows. Zero gives a single DHCP row, and the static address
            // fields are not shown.
            if (iPConfig.StaticIP != 0)
            {
                details.AddTranslateValue("Client", "Use the following IP address");
                details.Add("IP Address", iPConfig.StaticIPAddress, Details.Options.Indent);
                details.Add("Subnet Mask", iPConfig.StaticSubnetMask, Details.Options.Indent);
                details.Add("Default Gateway", iPConfig.StaticDefaultGateway, Details.Options.Indent);
                details.Add("Primary DNS", iPConfig.StaticPrimaryDNS, Details.Options.Indent);
                details.Add("Secondary DNS", iPConfig.StaticSecondaryDNS, Details.Options.Indent);
            }
            else
            {
                details.AddTranslateValue("Client", "Obtain an IP address automatically (DHCP)");
            }

            return (details);
        }
    }
}
