using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Support;

namespace EspaProgWin.UserControls
{
    public class ElementTextObjectListCtrl : ObjectListViewControl<ElementText, ElementTextViewAdapter>
    {
        public ElementTextObjectListCtrl() : base()
        {
        }
    }
}
