/*
 * Supplies default view-adapter answers from an array of parameter values. The column count is the
 * array length, and a column's name is its element's ToString. Every column auto-fits and shows no
 * control, border or image. Subclasses must give the text of each column and a clone bound to
 * another object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObjectList
{
	/// <summary>
	/// Basis für Adapter, deren Spalten die Werte einer Parameter-Enumeration sind.
	/// Spaltenname ist der Name des Enum-Wertes, Standardbreite ist "Auto fit" (-1).
	/// </summary>
	public abstract class StandardViewAdapter<T> : IViewAdapter<T>
	{
		private readonly Array m_parameterValues;

		protected StandardViewAdapter(Array _parameterValues)
		{
			m_parameterValues = _parameterValues;
		}

		public abstract string GetText(int _parameter);

		public virtual string GetName(int _parameter)
		{
			// _parameter indexes the array directly, so a value outside 0 to GetCount()-1 throws
			// from Array.GetValue.
			return m_parameterValues.GetValue(_parameter).ToString();
		}

		public virtual int GetCount()
		{
			return m_parameterValues.Length;
		}

		public virtual int GetWidth(int _parameter)
		{
			return -1;
		}

		public virtual bool UseControl(int _parameter)
		{
			return false;
		}

		public virtual Control CreateControl(int _parameter)
		{
			return null;
		}

		public virtual bool DrawControlBorder(ref Color _color)
		{
			return false;
		}

		public virtual void UpdateControl(int _parameter, Control _control)
		{
		}

		public virtual void DisposeControl(int _parameter, Control _control)
		{
		}

		public virtual int ImageIndex
		{
			get { return -1; }
		}

		public virtual int StateImageIndex
		{
			get { return -1; }
		}

		public abstract IViewAdapter<T> Clone(T _object);
	}
}
