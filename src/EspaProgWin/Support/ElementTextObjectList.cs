/*
 * Shows ElementText objects in a list whose columns come from an unbound ElementTextViewAdapter.
 */
using EspaProgWin.DataClasses;
using ObjectList;

namespace EspaProgWin.Support
{
    public class ElementTextObjectList : ObjectListView<ElementText>
    {
        public ElementTextObjectList()
            : base(new ElementTextViewAdapter())
        {
        }
    }
}
