/*
 * Describes one rule: its event filter, detector and detector-group number ranges, two text
 * triggers, custom message, pager and pager-group targets, and output settings. The field
 * initialisers and the constructor set the same defaults, but the constructor also replaces nulls
 * with empty lists and empty strings. EventCode and EventEnumCode are two views of one value that
 * each setter keeps in step. Clone copies every field, then gives the copy its own lists.
 * BlockEspaMessage and ReferenceRule are virtual stubs that a subclass such as RuleExclusion
 * overrides with stored values.
 */
using System.Collections.Generic;
using EspaProgWin.Protocol.Settings.OutputSettings;
using EspaProgWin.Support;

namespace EspaProgWin.DataClasses
{
    public class Rule : IRule
    {
        bool useCustomMessage = false;
        byte eventCode = 254;
        byte alarmTxCount = 1;
        byte pagerBleepMode = 1;
        /// <summary>
        /// The four range bounds are plain ints stored as given; no setter checks that a start is
        /// not above its end.
        /// </summary>
        int detectorRangeStart = 0;
        int detectorRangeEnd = 0;
        int detectorGroupRangeStart = 0;
        int detectorGroupRangeEnd = 0;
        string ruleName = null;
        string customMessage = null;
        string textTrigger1SearchString = null;
        string textTrigger2SearchString = null;
        byte textTrigger1Option = 0;
        byte textTrigger2Option = 0;
        EventCodes eventEnumCode = EventCodes.Alle_Ereignisse;
        RuleTypes ruleType = RuleTypes.In;
        List<Pager> targetPagerList = null;
        List<PagerGroup> targetPagerGroupList = null;
        DeviceType deviceType = DeviceType.DEV_ANYTYPE;

        // OutputSettings
        public List<OutputSetting> OutputSettings { get; set; }

        /// <summary>
        /// Resets every field even where the initialiser already set it. The fields it leaves alone
        /// (the two trigger options) stay 0 from their initialisers. After this, the lists and
        /// strings are non-null, apart from the name, which is whatever is passed in.
        /// </summary>
        public Rule(string name)
        {
            eventCode = 254;
            eventEnumCode = EventCodes.Alle_Ereignisse;
            ruleName = name;
            detectorRangeStart = 0;
            detectorRangeEnd = 0;
            detectorGroupRangeStart = 0;
            detectorGroupRangeEnd = 0;
            useCustomMessage = false;
            alarmTxCount = 1;
            pagerBleepMode = 1;
            targetPagerList = new List<Pager>();
            targetPagerGroupList = new List<PagerGroup>();
            ruleType = RuleTypes.In;
            // Empty strings rather than null, so code reading these right after construction gets
            // "" and not null.
            customMessage = "";
            textTrigger1SearchString = "";
            textTrigger2SearchString = "";
            deviceType = DeviceType.DEV_ANYTYPE;

            OutputSettings = new List<OutputSetting>();
        }

        public string TextTrigger1SearchString
        {
            get { return textTrigger1SearchString; }
            set { textTrigger1SearchString = value; }
        }
        public string TextTrigger2SearchString
        {
            get { return textTrigger2SearchString; }
            set { textTrigger2SearchString = value; }
        }
        public byte TextTrigger1Option
        {
            get { return textTrigger1Option; }
            set { textTrigger1Option = value; }
        }
        public byte TextTrigger2Option
        {
            get { return textTrigger2Option; }
            set { textTrigger2Option = value; }
        }
        public byte EventCode
        {
            get { return eventCode; }
            set 
            {
                eventCode = value;
                // The byte is cast straight to the enum; C# does not check that the value is a
                // named member, so any byte is accepted.
                eventEnumCode = (EventCodes)value; 
            }
        }
        public EventCodes EventEnumCode
        {
            get { return eventEnumCode; }
            set 
            {
                eventEnumCode = value;
                // Writes the enum back as a byte so that reading EventCode after setting
                // EventEnumCode gives the matching number.
                eventCode = (byte)value;
            }
        }

        public string Name
        {
            get { return ruleName; }
            set { ruleName = value; }
        }

        public string CustomMessage
        {
            get { return customMessage; }
            set { customMessage = value; }
        }

        public int DetectorRangeStart
        {
            get { return detectorRangeStart; }
            set { detectorRangeStart = value; }
        }

        public int DetectorRangeEnd
        {
            get { return detectorRangeEnd; }
            set { detectorRangeEnd = value; }
        }

        public int DetectorGroupRangeStart
        {
            get { return detectorGroupRangeStart; }
            set { detectorGroupRangeStart = value; }
        }

        public int DetectorGroupRangeEnd
        {
            get { return detectorGroupRangeEnd; }
            set { detectorGroupRangeEnd = value; }
        }

        public bool UseCustomMessage
        {
            get { return useCustomMessage; }
            set { useCustomMessage = value; }
        }
        
        public byte AlarmTXCount
        {
            get { return alarmTxCount; }
            set { alarmTxCount = value; }
        }

        public byte PagerBleepMode
        {
            get { return pagerBleepMode; }
            set { pagerBleepMode = value; }
        }

        public List<Pager> TargetPagerList
        {
            get { return targetPagerList; }
            set { targetPagerList = value; }
        }

        public List<PagerGroup> TargetPagerGroupList
        {
            get { return targetPagerGroupList; }
            set { targetPagerGroupList = value; }
        }

        public RuleTypes RuleType
        {
            get { return ruleType; }
            set { ruleType = value; }
        }

        public DeviceType DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        /// <summary>
        /// MemberwiseClone copies value fields and shares references. The three lists are then
        /// rebuilt, so membership changes in the copy do not reach the original, while the Pager,
        /// PagerGroup and OutputSetting objects stay shared.
        /// </summary>
        public virtual IRule Clone()
        {
            Rule _tempRule;
            _tempRule = (Rule)this.MemberwiseClone(); // no deep copy just bitwise copy
            _tempRule.TargetPagerGroupList = new List<PagerGroup>(this.TargetPagerGroupList);
            _tempRule.TargetPagerList = new List<Pager>(this.TargetPagerList);
            _tempRule.OutputSettings = new List<OutputSetting>(OutputSettings);
            return _tempRule;
        }

        public virtual bool BlockEspaMessage
        {
            // A plain Rule always reports false, and the setter throws the value away, so
            // assigning true here has no effect unless a subclass overrides it.
            get { return false; } set {}
        }

        public virtual Rule ReferenceRule
        {
            // Always null for a plain Rule; writes are ignored.
            get { return null; } set {}
        }
    }
}
