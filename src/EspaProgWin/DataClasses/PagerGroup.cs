/*
 * Holds a named set of pagers and turns it into a list-view row. Clone gives the copy its own
 * list, so adding or removing pagers in the copy leaves the original group unchanged, though both
 * lists point to the same Pager objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EspaProgWin.DataClasses
{
    public class PagerGroup
    {
        string groupName = null;
        List<Pager> pagersInGroup = null;

        public PagerGroup(string name)
        {
            GroupName = name;
            pagersInGroup = new List<Pager>();
        }

        public PagerGroup Clone()
        {
            // MemberwiseClone shares the pager list reference, so a new list is built from Pagers
            // before returning; otherwise both groups would edit one list.
            PagerGroup _devGroup = (PagerGroup)this.MemberwiseClone(); // no deep copy just bitwise copy
            // periph devices
            _devGroup.pagersInGroup = new List<Pager>(Pagers);
        
            return _devGroup;
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public List<Pager> Pagers
        {
            get { return pagersInGroup; }
            set { pagersInGroup = value; }
        }

        public override string ToString()
        {
            // The label is cast through multiLanguage._Text and back to string before the group
            // name is appended.
            return (string)(EspaProgWin.multiLanguage._Text)"Receiver group:" + " " + GroupName;
        }

        public ListViewItem ToListViewItem()
        {
            ListViewItem groupViewItem = new ListViewItem();
            string _targetPagerStr = "";
            groupViewItem.Text = GroupName;
            foreach (Pager P in Pagers)
            {
                // Each name gets a trailing separator, so pagers "A" and "B" give "A; B; ", and an
                // empty group gives "".
                _targetPagerStr += P.PagerName + "; ";
            }
            groupViewItem.SubItems.Add(_targetPagerStr);
            groupViewItem.ImageIndex = 5; //PagerGroup

            return groupViewItem;
        }
    
    }
}
