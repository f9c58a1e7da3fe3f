/*
 * Shows a list of objects in a details-mode ListView, one row per object. Each row's ListViewItem
 * carries an Entry in its Tag, and that Entry clones the adapter prototype for its object and
 * passes every text, count, width and image index request to the clone. Setting AdapterPrototype
 * rebuilds the columns from the prototype. ObjectCollection adds rows through createItem and
 * fillItem, then fitColumns sizes each column whose prototype width is negative to its widest
 * text. Owner drawing of sub-items asks ItemBackColorNeeded for each cell's background color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObjectList
{
	/// <summary>
	/// ListView, das Objekte zeigt: jede Zeile hält ein Objekt, die Spalten und Texte liefert
	/// ein Adapter, der für jedes Objekt aus dem Adapter-Prototyp geklont wird.
	/// </summary>
	public class ObjectListView<T> : ListView
	{
		#region Ereignisse

		public class ItemUpdateEventArgs : EventArgs
		{
			public int Index { get; private set; }

			public ItemUpdateEventArgs(int _index)
			{
				Index = _index;
			}
		}

		public class ItemBorderColorNeededEventArgs : EventArgs
		{
			public IObjectListEntry<T> Entry { get; private set; }
			public Color BorderColor { get; set; }
		}

		public class BackColorNeededEventArgs : EventArgs
		{
			public IObjectListEntry<T> Entry { get; private set; }
			public Color BackColor { get; set; }

			public BackColorNeededEventArgs(IObjectListEntry<T> _entry, Color _backColor)
			{
				Entry = _entry;
				BackColor = _backColor;
			}
		}

		/// <summary>
		/// Raised by UpdateItem with the row index, after the row has been refilled.
		/// </summary>
		public event EventHandler<ItemUpdateEventArgs> ItemUpdate;
		/// <summary>
		/// Raised once per drawn sub-item; handlers may replace BackColor, which starts as the
		/// item's own BackColor.
		/// </summary>
		public event EventHandler<BackColorNeededEventArgs> ItemBackColorNeeded;

		#endregion

		#region Eintrag und Objektliste

		/// <summary>
		/// Links a row to its object; the item's Tag points back here, which lets GetObject and
		/// UpdateItem get from a ListViewItem to its object.
		/// </summary>
		private class Entry : IObjectListEntry<T>
		{
			private T m_object;
			private IViewAdapter<T> m_adapter;
			private readonly IViewAdapter<T> m_prototype;

			public Entry(IViewAdapter<T> _prototype, T _object)
			{
				m_prototype = _prototype;
				Item = new ListViewItem();
				Item.Tag = this;
				// Assigned last because the setter clones m_prototype, which must already be set.
				Object = _object;
			}

			public T Object
			{
				get { return m_object; }
				set
				{
					m_object = value;
					// Every assignment replaces the adapter with a fresh clone bound to the new
					// value, so reassigning the same object also yields a new adapter.
					m_adapter = m_prototype.Clone(value);
				}
			}

			public ListViewItem Item { get; private set; }

			public string GetText(int _parameter) { return m_adapter.GetText(_parameter); }
			public string GetName(int _parameter) { return m_adapter.GetName(_parameter); }
			public int GetCount() { return m_adapter.GetCount(); }
			public int GetWidth(int _parameter) { return m_adapter.GetWidth(_parameter); }
			public bool UseControl(int _parameter) { return m_adapter.UseControl(_parameter); }
			public Control CreateControl(int _parameter) { return m_adapter.CreateControl(_parameter); }
			public bool DrawControlBorder(ref Color _color) { return m_adapter.DrawControlBorder(ref _color); }
			public void UpdateControl(int _parameter, Control _control) { m_adapter.UpdateControl(_parameter, _control); }
			public void DisposeControl(int _parameter, Control _control) { m_adapter.DisposeControl(_parameter, _control); }
			public int ImageIndex { get { return m_adapter.ImageIndex; } }
			public int StateImageIndex { get { return m_adapter.StateImageIndex; } }
			/// <summary>
			/// Clones from this entry's current adapter, not from the prototype.
			/// </summary>
			public IViewAdapter<T> Clone(T _object) { return m_adapter.Clone(_object); }
		}

		public class ObjectCollection
		{
			private readonly ObjectListView<T> m_owner;

			internal ObjectCollection(ObjectListView<T> _owner)
			{
				m_owner = _owner;
			}

			public void Set(ICollection<T> _objects)
			{
				// Redraw is suspended while all rows are replaced, and columns are refitted once
				// after every row exists.
				m_owner.BeginUpdate();
				m_owner.Items.Clear();
				foreach (T obj in _objects)
				{
					m_owner.Items.Add(m_owner.createItem(obj));
				}
				m_owner.fitColumns();
				m_owner.EndUpdate();
			}

			public void Clear()
			{
				// Only removes rows; column widths are left as they are.
				m_owner.Items.Clear();
			}

			public int Add(T _object)
			{
				// Columns are refitted after each single add, so every call measures all rows
				// again.
				ListViewItem item = m_owner.Items.Add(m_owner.createItem(_object));
				m_owner.fitColumns();
				return item.Index;
			}
		}

		#endregion

		private IViewAdapter<T> m_adapterPrototype;
		private readonly ObjectCollection m_objects;

		public ObjectListView(IViewAdapter<T> _adapterPrototype)
		{
			m_objects = new ObjectCollection(this);
			View = View.Details;
			// The setter needs m_objects and the Details view already in place and builds the
			// columns.
			AdapterPrototype = _adapterPrototype;
		}

		#region Eigenschaften

		public IViewAdapter<T> AdapterPrototype
		{
			get { return m_adapterPrototype; }
			set
			{
				m_adapterPrototype = value;
				Columns.Clear();
				// Columns come from the prototype itself; existing entries keep the prototype they
				// were created with and are not rebuilt here.
				for (int i = 0; i < m_adapterPrototype.GetCount(); i++)
				{
					Columns.Add(m_adapterPrototype.GetName(i), m_adapterPrototype.GetWidth(i));
				}
				fitColumns();
			}
		}

		public ObjectCollection Objects
		{
			get { return m_objects; }
		}

		public bool AutoCheckNewItems { get; set; }
		public bool AutoHeight { get; set; }
		public int AutoHeightParentLevels { get; set; }
		public bool AutoSizeLastColumn { get; set; }
		public bool ColumnWidthChangedByUser { get; set; }
		public bool LayoutSyspended { get; set; }
		public bool UseOwnerDrawing { get; set; }
		public bool UseStateImage { get; set; }

		#endregion

		public T GetObject(ListViewItem _item)
		{
			// Items whose Tag is not an Entry yield default(T) instead of throwing.
			Entry entry = _item.Tag as Entry;
			return (entry != null) ? entry.Object : default(T);
		}

		public T GetObject(int _index)
		{
			return GetObject(Items[_index]);
		}

		public void UpdateItem(ListViewItem _item)
		{
			// Requires an item created by this view; any other Tag makes the cast or the following
			// access throw.
			Entry entry = (Entry)_item.Tag;
			// The self-assignment re-clones the adapter so it reflects the object's current state
			// before the texts are refilled.
			entry.Object = entry.Object;
			// Columns are not refitted here, so changed texts may be wider than their column.
			fillItem(entry);
			if (ItemUpdate != null)
				ItemUpdate(this, new ItemUpdateEventArgs(_item.Index));
		}

		private ListViewItem createItem(T _object)
		{
			Entry entry = new Entry(m_adapterPrototype, _object);
			fillItem(entry);
			return entry.Item;
		}

		private void fillItem(Entry _entry)
		{
			ListViewItem item = _entry.Item;
			// Cleared first so a refill replaces the old texts; column 0 goes to item.Text and
			// columns 1 to GetCount()-1 become sub-items.
			item.SubItems.Clear();
			item.Text = _entry.GetText(0);
			for (int i = 1; i < _entry.GetCount(); i++)
			{
				item.SubItems.Add(_entry.GetText(i));
			}
			item.ImageIndex = _entry.ImageIndex;
		}

		private void fitColumns()
		{
			for (int i = 0; i < Columns.Count; i++)
			{
				// Only negative prototype widths mean auto-fit; other columns keep the width set
				// in AdapterPrototype.
				if (m_adapterPrototype.GetWidth(i) >= 0) continue;
				int width = TextRenderer.MeasureText(Columns[i].Text, Font).Width;
				foreach (ListViewItem item in Items)
				{
					// Relies on every row having at least as many sub-items as there are columns.
					width = Math.Max(width, TextRenderer.MeasureText(item.SubItems[i].Text, Font).Width);
				}
				// Widest text plus 12; e.g. header 40 px and longest cell 90 px give 102.
				Columns[i].Width = width + 12;
			}
		}

		#region Zeichnen

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			// In Details view the row is drawn cell by cell in OnDrawSubItem; other views use
			// default drawing.
			e.DrawDefault = (View != View.Details);
			base.OnDrawItem(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			// Items not created by this view pass a null Entry to the handler.
			BackColorNeededEventArgs args = new BackColorNeededEventArgs(e.Item.Tag as Entry, e.Item.BackColor);
			if (ItemBackColorNeeded != null)
				ItemBackColorNeeded(this, args);
			using (SolidBrush brush = new SolidBrush(args.BackColor))
			{
				e.Graphics.FillRectangle(brush, e.Bounds);
			}
			// NoPrefix keeps '&' literal, and EndEllipsis shortens text that is too wide for the
			// cell.
			TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, e.Bounds, e.Item.ForeColor, flags);
			base.OnDrawSubItem(e);
		}

		#endregion
	}
}
