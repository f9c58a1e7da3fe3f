/*
 * Turns an IRule into three displays: a one-sentence summary, a ListView row and a Details list of
 * labelled rows. The three static methods share no state. Each builds an EventCodeString from the
 * rule's event code and shows the rule type as coming events, going events or both.
 * RuleToDetailsList goes furthest: it also lists the text triggers by placeholder label, and the
 * rule's output settings matched against the definitions the application's two settings providers
 * support.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using EspaProgWin.DataClasses;
using EspaProgWin.Protocol.Settings;
using EspaProgWin.Protocol.Settings.OutputSettings;

namespace EspaProgWin.Support
{
    public static class RuleDisplayHelper
    {
        /// <summary>
        /// Joins fixed text pieces around the rule name, the rule type and the event name. For
        /// example, a rule named Fire of type In gives the name in quotes, then the coming-events
        /// wording, then the event name in quotes. If the type matches none of the three cases, no
        /// qualifier is added.
        /// </summary>
        public static string RuleToDescription(IRule _rule)
        {
            string info = "";

            EventCodeString strEventCode = new EventCodeString(_rule.EventEnumCode);

            info += MainWindow._Text("Die Regel \"");
            info += _rule.Name;
            info += MainWindow._Text("\" wird bei ");

            switch (_rule.RuleType)
            {
                case RuleTypes.In:
                    info += MainWindow._Text("kommenden ");
                    break;
                case RuleTypes.InAndOut:
                    info += MainWindow._Text("kommenden und gehenden ");
                    break;
                case RuleTypes.Out:
                    info += MainWindow._Text("gehenden ");
                    break;
            }

            info += MainWindow._Text(" Ereignissen des Typs \"");

            // The event name is added only when EventEnumCode is a defined EventCodes value;
            // otherwise the quotes stay empty.
            if (Enum.IsDefined(typeof(EventCodes), _rule.EventEnumCode))
            {
                info += strEventCode.ToString<EventCodes>();
            }

            info += MainWindow._Text("\" ausgelöst.");

            return info;
        }

        /// <summary>
        /// After the name, subitems are appended in a fixed order, so a subitem's position is its
        /// column: event code, group range start, group range end, detector range start, detector
        /// range end, event direction, then targets.
        /// </summary>
        public static ListViewItem RuleToListViewItem(IRule _rule)
        {
            ListViewItem lvi = new ListViewItem();
            EventCodeString strEventCode = new EventCodeString(_rule.EventEnumCode);

            lvi.Text = (_rule.Name);
            lvi.SubItems.Add(strEventCode.ToString<EventCodes>());
            
            lvi.SubItems.Add(Convert.ToString(_rule.DetectorGroupRangeStart));
            lvi.SubItems.Add(Convert.ToString(_rule.DetectorGroupRangeEnd));

            lvi.SubItems.Add(Convert.ToString(_rule.DetectorRangeStart));
            lvi.SubItems.Add(Convert.ToString(_rule.DetectorRangeEnd));
            
            switch (_rule.RuleType)
            {
                case RuleTypes.In:
                    lvi.SubItems.Add(MainWindow._Text("kommende Ereignisse"));
                    break;
                case RuleTypes.Out:
                    lvi.SubItems.Add(MainWindow._Text("gehende Ereignisse"));
                    break;
                case RuleTypes.InAndOut:
                    lvi.SubItems.Add(MainWindow._Text("kommende und gehende Ereignisse"));
                    break;
            }

            // Target groups are listed first, then single pagers, each followed by "; ". For
            // example, groups A and B and pager P1 give "A; B; P1; ". With no targets the cell is
            // empty.
            string strTargetPager = "";
            foreach (PagerGroup pg in _rule.TargetPagerGroupList)
            {
                strTargetPager += pg.GroupName + "; ";
            }
            foreach (Pager p in _rule.TargetPagerList)
            {
                strTargetPager += p.PagerName + "; ";
            }
            lvi.SubItems.Add(Convert.ToString(strTargetPager));

            return lvi;
        }

        /// <summary>
        /// Builds the labelled rows in display order. Add takes its value from the rule as it is,
        /// while AddTranslateValue is used where the value is fixed text. Rows with an empty label
        /// and an empty value act as spacers between sections.
        /// </summary>
        public static Details RuleToDetailsList(IRule _rule, bool _isExclusion)
        {
            Details details = new Details();

            EventCodeString strEventCode = new EventCodeString(_rule.EventEnumCode);

            if (_isExclusion)
            {
                details.Add("Ausnamebezeichnung:", _rule.Name);
            }
            else
            {
                details.Add("Regelname:", _rule.Name);
            }

            // the referencing rule of an exclusion
            if(_isExclusion && _rule.ReferenceRule != null)
            {
                details.Add("Ausnahme zu Regel:", _rule.ReferenceRule.Name);
            }

            details.Add("Eventcode:", strEventCode.ToString<EventCodes>());
            details.Add("DeviceType", new DeviceTypeString(_rule.DeviceType).ToString<DeviceType>());

            // A range of 0 to 0 means no limit and is shown as all groups. Any other pair is shown
            // as written: start 3 and end 7 give "3 - 7", and start 0 and end 5 give "0 - 5".
            if (_rule.DetectorGroupRangeStart == 0 && _rule.DetectorGroupRangeEnd == 0)
            {
                details.AddTranslateValue("Meldergruppen:", "Alle Meldergruppen");
            }
            else
            {
                details.Add("Meldergruppen:", string.Format("{0} - {1}", _rule.DetectorGroupRangeStart.ToString(), _rule.DetectorGroupRangeEnd.ToString()));
            }

            if (_rule.DetectorRangeStart == 0 && _rule.DetectorRangeEnd == 0)
            {
                details.AddTranslateValue("Melder:", "Alle Melder");
            }
            else
            {
                details.Add("Meldern:", string.Format("{0} - {1}", _rule.DetectorRangeStart.ToString(), _rule.DetectorRangeEnd.ToString()));
            }
            
            switch (_rule.RuleType)
            {
                case RuleTypes.In:
                    details.AddTranslateValue("Meldung bei:", "kommenden Ereignissen");
                    break;
                case RuleTypes.Out:
                    details.AddTranslateValue("Meldung bei:", "gehenden Ereignissen");
                    break;
                case RuleTypes.InAndOut:
                    details.AddTranslateValue("Meldung bei:", "kommenden und gehenden Ereignissen");
                    break;
            }

            // The filter heading appears when either search string is non-empty, even if the
            // matching option is 0 and no trigger row follows it.
            if (_rule.TextTrigger1SearchString.Length > 0 || _rule.TextTrigger2SearchString.Length > 0)
            {
                details.Add("", "");
                details.Add("Textfilter", "");
            }

            // Trigger 1
            if (_rule.TextTrigger1SearchString.Length > 0 && _rule.TextTrigger1Option > 0)
            {
                // Options are stored one higher than the factory index, so option 1 asks
                // CreateFromInt for 0. Option 0 means no trigger and is skipped by the check
                // above. The placeholder's label names the row, and the search text is shown in
                // quotes.
                var ph = Placeholder.PlaceholderFactory.CreateFromInt(_rule.TextTrigger1Option-1);
                var phName = ph.GetLabelText();

                details.Add(phName, string.Format("\"{0}\"", _rule.TextTrigger1SearchString));
            }
            // Trigger 2
            if (_rule.TextTrigger2SearchString.Length > 0 && _rule.TextTrigger2Option > 0)
            {
                var ph = Placeholder.PlaceholderFactory.CreateFromInt(_rule.TextTrigger2Option-1);
                var phName = ph.GetLabelText();

                details.Add(phName, string.Format("\"{0}\"", _rule.TextTrigger2SearchString));
            }
            
            details.Add("", "");
            
            // A blocking exclusion shows only this row; its targets and output settings are not
            // listed.
            if (_isExclusion && _rule.BlockEspaMessage)
            {
                details.AddTranslateValue("Receiver (Groups):", "Ausgabe Blockiert!");
            }
            else
            {
                string groups = "";
                _rule.TargetPagerGroupList.ForEach(delegate(PagerGroup pg)
                {
                    groups += pg.GroupName + "; ";
                });

                details.Add("Receiver Groups:", groups);

                string pagers = "";
                // Unlike the groups row, pager names are joined with ";" and no space, so pagers
                // P1 and P2 give "P1;P2;".
                _rule.TargetPagerList.ForEach(delegate(Pager p)
                {
                    pagers += p.PagerName + ";";
                });

                details.Add("Receiver:", pagers);

                if (_rule.OutputSettings.Count > 0)
                {
                    details.Add("", "");
                    details.Add("Ausgabe-Einstellungen", "");

                    // Definitions from both providers are merged so that settings of either kind
                    // can be named. Rows follow the order of this merged list, not the order of
                    // the rule's settings, and a rule setting whose id has no definition here is
                    // not shown.
                    var supSettings = new List<OutputSettingsDefinition>();
                    supSettings.AddRange(MyApplication.OutputSettingsProvider.GetSupportedOutputSettings());
                    supSettings.AddRange(MyApplication.StandardSettingsProvider.GetSupportedOutputSettings());

                    foreach (OutputSettingsDefinition sel in supSettings)
                    {
                        // Takes the first rule setting whose id matches this definition's id.
                        var setngsVals = _rule.OutputSettings.Find(delegate(OutputSetting rs)
                        {
                            return rs.SettingsId == sel.Id;
                        });

                        if (setngsVals != null)
                        {
                            string val = setngsVals.Value;
                            string name = sel.Name;

                            // Only non-empty values are formatted. Booleans go through
                            // ProtocolSettings.ValueToBooleanString, and text rules are wrapped in
                            // braces, so "[E]" becomes "{[E]}". Text boxes and text lines are put
                            // in double quotes, and other types stay as stored.
                            switch (sel.Type)
                            {
                                case OutputSettingsDefinition.DefinitionType.Boolean:
                                    if (val.Length > 0)
                                    {
                                        val = ProtocolSettings.ValueToBooleanString(val);
                                    }
                                    break;
                                case OutputSettingsDefinition.DefinitionType.Textrule:
                                    if (val.Length > 0)
                                    {
                                        val = "{" + val + "}";
                                    }
                                    break;
                                case OutputSettingsDefinition.DefinitionType.Textbox:
                                case OutputSettingsDefinition.DefinitionType.Textline:
                                    if (val.Length > 0)
                                    {
                                        val = "\"" + val + "\"";
                                    }
                                    break;// else default
                            }

                            // The message-text setting gets a fixed row name. Its value is still
                            // empty here if it was stored empty, because the formatting above
                            // skips empty values, and an empty value is then replaced with a fixed
                            // text.
                            if (sel.Id == IntelHexComm.Structures.SettingsId.OUTPUTSETTINGS_MESSAGE_TEXT)
                            {
                                name = new multiLanguage._Text("Meldetext");
                                if (val.Length == 0)
                                {
                                    val = new multiLanguage._Text("Standardtext");
                                }
                            }

                            details.Add(name, val);
                        }
                    }
                }
            }

            return details;
        }
    }
}
