/*
 * A generic WinForms control that wraps an ObjectListView of T elements, built with a TAdapter,
 * and keeps a current item and element for an external editor. A selection change sets
 * CurrentItem, which looks up its element and raises FillEditFields through Invoker.Invoke. While
 * that event runs, ForEachSelectedItem and ForEachSelectedObject do nothing, so edits caused by
 * filling fields are not written back to the selection. SetElements and SetClonedElements replace
 * the contents and fill the editor with null. Delete and Ctrl+A get built-in handling only when no
 * ListKeyDown subscriber marks the key handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static Sylelia.Utils;
using ObjectList;

namespace EspaProgWin.UserControls
{
    public class ObjectListViewControl<T, TAdapter> : UserControl where T : class, IComparable<T>, IComparable, ICloneable, new()
        where TAdapter : IViewAdapter<T>, new()
    {
        /// <summary>
        /// Nested subclass so the list can be created with no arguments, giving a new TAdapter to
        /// the base constructor; InitializeComponent also assigns a separate adapter as
        /// AdapterPrototype.
        /// </summary>
        private class ElementObjectList : ObjectListView<T>
		{
			public ElementObjectList() : base(new TAdapter()) { }

		}
		private ElementObjectList objectList;

        private IContainer components = null;

        public ObjectListViewControl()
        {
            InitializeComponent();
            // Hooked here rather than in InitializeComponent; it paints selected rows with a
            // custom back color.
            objectList.ItemBackColorNeeded += objectList_ItemBackColorNeeded;
        }

        private ListViewItem m_currentItem;
        public ObjectListView<T> ObjectListCtrl {
            get { return objectList; }
        }
        public ListViewItem CurrentItem
        {
            get { return m_currentItem; }
            // Assigning null stores it but leaves CurrentElement and the editor untouched, so
            // objectList_SelectedIndexChanged clears CurrentElement itself.
            set {
                m_currentItem = value;
                if (m_currentItem != null) {
                    CurrentElement = objectList.GetObject(m_currentItem);
                }
            }
        }

        private T m_currentElement;
        public T CurrentElement
        {
            get { return m_currentElement; }
            set
            {
                m_currentElement = value;
                CallFillEditFields(m_currentElement);
            }
        }
        /// <summary>
        /// True only while FillEditFields handlers run; ForEachSelectedItem checks it.
        /// </summary>
        private bool m_inFillEditFields = false;

        /// <summary>
        /// The flag is set before and cleared after OnFillEditFields, inside the same
        /// Invoker.Invoke call.
        /// </summary>
        private void CallFillEditFields(T _currentElement) {

            Invoker.Invoke(objectList, () =>
            {
                // guard against changes being made from fields being filled
                m_inFillEditFields = true;
                OnFillEditFields(_currentElement);
                m_inFillEditFields = false;
            });

        }

        public event EventHandler<FillEditFieldsEventArgs<T>> FillEditFields;
        protected virtual void OnFillEditFields(T _currentElement)
        {
            if (FillEditFields != null)
                FillEditFields(this, new FillEditFieldsEventArgs<T> { Element = _currentElement });
        }

        /// <summary>
        /// Clears the selection before swapping contents, then passes null so the editor shows no
        /// element.
        /// </summary>
        public void SetElements(ICollection<T> elements) {
            objectList.SelectedItems.Clear();
            objectList.Objects.Set(elements);
            CallFillEditFields(null);
        }

        /// <summary>
        /// Each element is cloned with ICloneable, so edits made through the list change the
        /// clones, not the caller's instances.
        /// </summary>
        public void SetClonedElements(ICollection<T> elements) {
            // BeginUpdate and EndUpdate bracket the clear and the adds so the list is redrawn once
            // rather than once per element.
            objectList.BeginUpdate();
            objectList.SelectedItems.Clear();
            objectList.Objects.Clear();
             foreach (var element in elements) {
                 objectList.Objects.Add((T)element.Clone());
             }
            objectList.EndUpdate();
             CallFillEditFields(null);
        }
        /// <summary>
        /// Appends a clone of the first selected element, or a new T, and returns the index from
        /// Objects.Add. Selection moves to the new row only when that index lies within Items; for
        /// example, -1 is returned without changing the selection.
        /// </summary>
        public int HandleAdd()
        {
            var newElement = CloneSelectedObject();
            var index = objectList.Objects.Add(newElement);
            if (index >= 0 && index < objectList.Items.Count)
            {
                var newItem = objectList.Items[index];
                if (newItem != null) { 
                    objectList.SelectedItems.Clear();
                    newItem.Selected = true;
                    // Setting CurrentItem raises FillEditFields for the new element.
                    CurrentItem = newItem;
                    objectList.EnsureVisible(index);
                }
            }
            return index;
        }

        /// <summary>
        /// Falls back to new T() when nothing is selected or the first selected item maps to no
        /// object.
        /// </summary>
        public T CloneSelectedObject()
        {
            if (objectList.SelectedItems.Count > 0)
            {
                var currentItem = objectList.SelectedItems[0];
                if (currentItem != null)
                {
                    var currentElement = objectList.GetObject(currentItem);
                    if (currentElement != null)
                    {
                        return (T) currentElement.Clone();
                    }
                }
            }
            return new T();
        }

        /// <summary>
        /// With _itemUpdate true, each row is redrawn through UpdateItem after the action changes
        /// its element.
        /// </summary>
        public void ForEachSelectedObject(Action<T> _action, bool _itemUpdate)
        {
        	ForEachSelectedItem((item) =>
        	{
        		var element = objectList.GetObject(item);
        		if (element != null)
        		{
					_action(element);        			
        		}
        	}, _itemUpdate);
        }
        public void ForEachSelectedItem(Action<ListViewItem> _action, bool _itemUpdate)
        {
            // Returns early while fields are being filled, so editor change handlers that call
            // back here do not write values to the selection.
            if (m_inFillEditFields) return;

            foreach (ListViewItem item in objectList.SelectedItems)
            {
                if (item != null)
                {
					_action(item);
					if (_itemUpdate) {
						objectList.UpdateItem(item);
					}
                }
            }
        }

        /// <summary>
        /// Selected items are gathered into removeList first, because removing from Items also
        /// changes SelectedItems, which would otherwise be enumerated during removal.
        /// </summary>
        public void RemoveSelectedItems()
        {
            objectList.BeginUpdate();
            var removeList = new List<ListViewItem>();
            ForEachSelectedItem((item) => removeList.Add(item), false);
            foreach (ListViewItem item in removeList)
            {
                objectList.Items.Remove(item);
            }
            objectList.EndUpdate();
        }
        /// <summary>
        /// Only the first selected item becomes current; with no selection both fields are cleared
        /// and the editor gets null.
        /// </summary>
        protected virtual void objectList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (objectList.SelectedItems.Count > 0)
            {
                var item = objectList.SelectedItems[0];
                if (item != null)
                {
                    CurrentItem = item;
                    return;
                }
            }
            // No Selection
            m_currentItem = null;
            CurrentElement = null;
        }
        public event KeyEventHandler ListKeyDown;
        protected virtual void OnListKeyDown(object sender, KeyEventArgs e)
        {
            if (ListKeyDown != null)
                ListKeyDown(sender, e);
        }

        /// <summary>
        /// The external ListKeyDown handler runs first; setting Handled suppresses Delete and
        /// Ctrl+A.
        /// </summary>
        private void objectList_KeyDown(object sender, KeyEventArgs e)
        {
            OnListKeyDown(sender, e);
            if (!e.Handled)
            {
                if (objectList.SelectedItems.Count > 0)
                {
                    switch (e.KeyCode)
                    {
                        // Delete acts only when something is selected.
                        case Keys.Delete:
                            RemoveSelectedItems();
                            break;
                    }
                }

                if (e.Control)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.A:
                            // Ctrl+A selects every item, one row at a time.
                            foreach (ListViewItem item in objectList.Items)
                            {
                                item.Selected = true;
                            }
                            break;
                    }
                }
            }
        }
			
		/// <summary>
		/// Refills the editor with the element at the updated index.
		/// </summary>
		private void objectList_ItemUpdate(object sender, ObjectListView<T>.ItemUpdateEventArgs e) {
			CallFillEditFields(objectList.GetObject(e.Index));
		}

        public event ListViewItemSelectionChangedEventHandler ListItemSelectionChanged;
        protected virtual void OnListItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (ListItemSelectionChanged != null)
                ListItemSelectionChanged(sender, e);
        }

        private void objectList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            OnListItemSelectionChanged(sender, e);
        }

        private void ObjectListViewControl_Load(object sender, EventArgs e)
        {
            // Fills the editor with null on Load so it starts empty.
            CallFillEditFields(null);
        }

        private void objectList_ItemBorderColorNeeded(object sender, ObjectListView<T>.ItemBorderColorNeededEventArgs e)
        {
            if (e == null) return;
            if (e.Entry == null) return;
            if (e.Entry.Item == null) return;
            if (e.Entry.Item.ListView.SelectedIndices.Contains(e.Entry.Item.Index)) {
                e.BorderColor = System.Drawing.Color.SlateGray;
            }
        }

        private void objectList_ItemBackColorNeeded(object sender, ObjectListView<T>.BackColorNeededEventArgs e)
        {
            if (e == null) return;
            if (e.Entry == null) return;
            if (e.Entry.Item == null) return;
            // Only selected rows get a color; the guard returns leave the default.
            if (e.Entry.Item.ListView.SelectedIndices.Contains(e.Entry.Item.Index))
            {
                e.BackColor = System.Drawing.Color.LightSteelBlue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the list's selection, key and item-update events and docks it to fill the control.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            var adapter = new TAdapter();
            objectList = new ElementObjectList();
            this.SuspendLayout();
            objectList.AdapterPrototype = adapter;
            objectList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            objectList.AutoCheckNewItems = false;
            objectList.AutoHeight = false;
            objectList.AutoHeightParentLevels = 0;
            objectList.AutoSizeLastColumn = false;
            objectList.ColumnWidthChangedByUser = false;
            objectList.FullRowSelect = true;
            objectList.GridLines = true;
            objectList.HideSelection = false;
            objectList.LayoutSyspended = false;
            objectList.Name = "objectList";
            objectList.OwnerDraw = true;
            objectList.Dock = DockStyle.Fill;
            objectList.TabIndex = 0;
            objectList.UseCompatibleStateImageBehavior = false;
            objectList.UseOwnerDrawing = false;
            objectList.UseStateImage = false;
            objectList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            objectList.View = View.Details;
            objectList.SelectedIndexChanged += objectList_SelectedIndexChanged;
            objectList.ItemSelectionChanged += objectList_ItemSelectionChanged;
            objectList.KeyDown += objectList_KeyDown;
            objectList.ItemUpdate += objectList_ItemUpdate;
            this.Controls.Add(objectList);
            this.Load += ObjectListViewControl_Load;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

	/// <summary>
	/// Element is the object to show in the editor; null means no element.
	/// </summary>
	public class FillEditFieldsEventArgs<T> : EventArgs
	{
		public T Element { get; set; }
	}


}
