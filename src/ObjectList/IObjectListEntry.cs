/*
 * Declares contracts tying a T object to a ListViewItem, plus text, name, width and control hooks
 * keyed by an integer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObjectList
{
	public interface IObjectListEntry<T> : IViewAdapter<T>
	{
		T Object { get; set; }
		ListViewItem Item { get; }
	}
	
	public interface IViewAdapter<T>
	{
		string GetText(int _parameter); 
		string GetName(int _parameter);
		int GetCount();
		int GetWidth(int _parameter);
		bool UseControl(int _parameter);
		Control CreateControl(int _parameter);
		/// <summary>
		/// Passed by ref, the color can be read and replaced by the implementation, besides the
		/// returned flag.
		/// </summary>
		bool DrawControlBorder(ref Color _color);
		void UpdateControl(int _parameter, Control _control);
		void DisposeControl(int _parameter, Control _control);
		int ImageIndex { get; }
		int StateImageIndex { get; }
		IViewAdapter<T> Clone(T _object);
	}
}
