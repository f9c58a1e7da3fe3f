/*
 * Dialog that edits a text rule held by a TextRuleHelper and shows the text it produces. Every
 * edit of the rule box and every change of a placeholder's example value is written straight into
 * the helper, followed by UpdatePreview. The helper therefore holds the result, TextRule just
 * reads it back, and changes stay in the helper even if the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using EspaProgWin.multiLanguage;
using static IntelHexComm.Structures.Kdf;

namespace EspaProgWin.Forms
{
    /// <summary>
    /// Dialog zum Bearbeiten der Text-Regel mit Platzhaltern und Vorschau des erzeugten Textes.
    /// </summary>
    public partial class TextRuleEditForm : Form
    {
        private TextRuleHelper m_textRuleHelper;
        private EspaConfig m_espaConfig;

        public TextRuleEditForm(TextRuleHelper _textRuleHelper, EspaConfig _espaConfig, List<Placeholder.Type> _placeholders)
        {
            InitializeComponent();
            MultiLanguageSupport.ApplyOnControl(this);
            this.Text = new _Text("Text-Regel bearbeiten");

            m_textRuleHelper = _textRuleHelper;
            // UpdatePreview reads both fields, so they are assigned before the rule is put into
            // txtTextRule, whose TextChanged handler calls UpdatePreview.
            m_espaConfig = _espaConfig;
            txtTextRule.Text = m_textRuleHelper.TextRule;

            foreach (Placeholder.Type id in _placeholders)
            {
                lstPlaceholder.Items.Add(PlaceholderFactory.CreateFromId(id));
            }
            if (lstPlaceholder.Items.Count > 0)
            {
                // Selecting the first entry runs lstPlaceholder_SelectedIndexChanged, which fills
                // the description and example boxes.
                lstPlaceholder.SelectedIndex = 0;
            }

            // Caret at the end with nothing selected, so a first insert appends the placeholder to
            // the rule.
            txtTextRule.Select(txtTextRule.TextLength, 0);
            UpdatePreview();
        }

        /// <summary>
        /// Die bearbeitete Text-Regel.
        /// </summary>
        public string TextRule
        {
            get { return m_textRuleHelper.TextRule; }
        }

        /// <summary>
        /// Der TextRuleHelper mit Regel und Beispielwerten.
        /// </summary>
        public TextRuleHelper TextRuleHelper
        {
            get { return m_textRuleHelper; }
        }

        private void UpdatePreview()
        {
            // The helper gets the new rule first; GenerateObjectText and GenerateTextFromRule then
            // use it, the leading-zeros setting and the output length OUTPUT_TXT_LEN.
            m_textRuleHelper.TextRule = txtTextRule.Text;
            m_textRuleHelper.GenerateObjectText(m_espaConfig.LeadingZeros);
            txtPreview.Text = m_textRuleHelper.GenerateTextFromRule(OUTPUT_TXT_LEN);
        }

        private void InsertSelectedPlaceholder()
        {
            Placeholder ph = lstPlaceholder.SelectedItem as Placeholder;
            if (ph != null)
            {
                // Replaces the selection, or inserts at the caret when nothing is selected.
                txtTextRule.SelectedText = ph.GetTextRule();
                txtTextRule.Focus();
            }
        }

        private void lstPlaceholder_SelectedIndexChanged(object sender, EventArgs e)
        {
            Placeholder ph = lstPlaceholder.SelectedItem as Placeholder;
            if (ph != null)
            {
                txtDescription.Text = ph.GetDescriptionText();
                // Setting the example text also raises txtExample_TextChanged, which writes the
                // same value back and refreshes the preview.
                txtExample.Text = m_textRuleHelper.GetInfoText(ph.Id);
                txtExample.Enabled = ph.Id != Placeholder.Type.HexCode && ph.Id != Placeholder.Type.NewLine;
            }
        }

        private void lstPlaceholder_DoubleClick(object sender, EventArgs e)
        {
            InsertSelectedPlaceholder();
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            InsertSelectedPlaceholder();
        }

        private void txtTextRule_TextChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void txtExample_TextChanged(object sender, EventArgs e)
        {
            Placeholder ph = lstPlaceholder.SelectedItem as Placeholder;
            if (ph != null)
            {
                // Example values are kept in the helper per placeholder id.
                m_textRuleHelper.SetInfoText(ph.Id, txtExample.Text);
                UpdatePreview();
            }
        }
    }
}
