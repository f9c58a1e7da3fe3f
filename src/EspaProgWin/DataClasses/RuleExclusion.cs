/*
 * A Rule that points to another Rule and keeps a real BlockEspaMessage flag, which starts as true.
 * Clone returns a RuleExclusion whose lists are its own; the referenced Rule is shared, not
 * copied.
 */
using System.Collections.Generic;

namespace EspaProgWin.DataClasses
{
    public class RuleExclusion : Rule
    {
         Rule referenceRule;
         bool blockEspaMessage;

        public RuleExclusion(string name, Rule refRule)
            : base(name)
        {
            referenceRule = refRule;
            // Unlike the base class, the flag starts as true and keeps whatever is set later.
            blockEspaMessage = true;
        }

        public override bool BlockEspaMessage
        {
            get { return blockEspaMessage; }
            set { blockEspaMessage = value; }
        }

         public override Rule ReferenceRule
         {
           get { return referenceRule; }
           set { referenceRule = value; }
         }

        public override Support.IRule Clone()
        {
            RuleExclusion _tempRule;
            // Cast to RuleExclusion so the copy keeps referenceRule and blockEspaMessage; the
            // lists are rebuilt as in Rule.Clone.
            _tempRule = (RuleExclusion)this.MemberwiseClone(); // no deep copy just bitwise copy
            _tempRule.TargetPagerGroupList = new List<PagerGroup>(this.TargetPagerGroupList);
            _tempRule.TargetPagerList = new List<Pager>(this.TargetPagerList);
            _tempRule.OutputSettings = new List<EspaProgWin.Protocol.Settings.OutputSettings.OutputSetting>(OutputSettings);
            return _tempRule;
        }
    }
}
