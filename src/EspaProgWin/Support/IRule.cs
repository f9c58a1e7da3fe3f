using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.OutputSettings;

namespace EspaProgWin.Support
{
    /// <summary>
    /// Generic representation of a rule. Colors are NOT part of a rule! This is UI-Specific and should be
    /// part of a seperate GUI-specific container and a generic container for generating specific rule types into concrete data.
    /// </summary>
    public interface IRule
    {
        byte AlarmTXCount {get; set;}
        string CustomMessage {get;set;}
        int DetectorGroupRangeEnd {get; set;}
        int DetectorGroupRangeStart {get;set;}
        int DetectorRangeEnd {get;set;}
        int DetectorRangeStart {get;set;}
        byte EventCode {get;set;}
        EventCodes EventEnumCode {get;set;}
        /// <summary>
        /// Die Anzahl, wie oft eine PAGER-Meldung übertragen werden soll.
        /// </summary>
        byte PagerBleepMode {get;set;}
        string Name {get;set;}
        RuleTypes RuleType {get;set;}
        /// <summary>
        /// A reference rule can be set up to inherit all settings of another rule, wich is not copyable. 
        /// </summary>
        EspaProgWin.DataClasses.Rule ReferenceRule {get;set;}
        /// <summary>
        /// This flag signals, if the espa.exe should block a normal proprietary ESPA output (status report (8)) to
        /// escape from limited data throughput on this interface. E.g. this flag is set for pager protocol usage eventhough
        /// espa.exe supports multiple transmission of different protocols.
        /// </summary>
        bool BlockEspaMessage { get; set; }
        List<PagerGroup> TargetPagerGroupList { get; set; }
        List<Pager> TargetPagerList { get; set; }
        bool UseCustomMessage { get;set; }
        string TextTrigger1SearchString { get; set;}
        string TextTrigger2SearchString { get; set; }
        byte TextTrigger1Option { get; set; }
        byte TextTrigger2Option { get;set;}
        DeviceType DeviceType { get; set; }
        List<OutputSetting> OutputSettings { get; set; }
        IRule Clone();
    }
}
