/*
 * Specialises the generic object list view to string key-value pairs, passing a new
 * DetailsViewAdapter to its base constructor.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Support;

namespace EspaProgWin.UserControls
{
    public class DetailsViewObjectList : ObjectList.ObjectListView<KeyValuePair<string, string>>
    {
        public DetailsViewObjectList()
            : base(new DetailsViewAdapter())
        { }
    }
}
