/*
 * Shows the BMZ-to-SecoNET table in a list control and can refill it from an Integral XML export.
 * OK writes the control's rows back into the list the caller passed in. Until OK, the caller's
 * list is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.Support;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Forms
{
    /// <summary>
    /// Dialog mit der SecoNET-Tabelle (BMZ-Nr. zu Subnetz, Knoten, Client) der Integral-Zentrale.
    /// Die Tabelle kann aus dem XML-Export der Integral gefüllt werden; mit OK wird die übergebene Liste ersetzt.
    /// </summary>
    public partial class BmzZuordnungsTabelle : Form
    {
        /// <summary>
        /// This is the caller's own list, kept so OK can replace its contents in place. The caller
        /// sees the result without any return value.
        /// </summary>
        private List<BmzZuordnung> m_bmzZuordnungen;

        public BmzZuordnungsTabelle(List<BmzZuordnung> _bmzZuordnungen)
        {
            InitializeComponent();
            MultiLanguageSupport.ApplyOnControl(this);
            this.Text = new _Text("BMZ-Nr. Zuordnung");

            m_bmzZuordnungen = _bmzZuordnungen;
            bmzZuordnungCtrl.SetClonedElements(m_bmzZuordnungen);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = new _Text("Integral XML Export") + " (*.xml)|*.xml";
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                IntegralSeconetImporteur importeur = new IntegralSeconetImporteur();
                // A failed import leaves the table as it was and shows the importer's
                // LastErrorMessage. Only a successful import hands new rows to the control.
                if (importeur.ImportBmzZuordnungen(dlg.FileName))
                    bmzZuordnungCtrl.SetElements(importeur.GetBmzZuordnungen());
                else
                    MessageBox.Show(this, importeur.LastErrorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Clearing first makes the list hold exactly the control's rows, in display order. The
            // modified flag is then set even if nothing changed.
            m_bmzZuordnungen.Clear();
            foreach (ListViewItem item in bmzZuordnungCtrl.ObjectListCtrl.Items)
            {
                m_bmzZuordnungen.Add(bmzZuordnungCtrl.ObjectListCtrl.GetObject(item));
            }
            ModificationTracker.SetModified();
        }
    }
}
