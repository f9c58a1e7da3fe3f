using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Support;

namespace EspaProgWin.UserControls
{
    public class BmzZuordnungObjectListCtrl : ObjectListViewControl<BmzZuordnung, BmzZuordnungViewAdapter>
    {
        public BmzZuordnungObjectListCtrl() : base()
        {
        }
    }
}
