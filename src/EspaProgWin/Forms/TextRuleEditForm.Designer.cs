namespace EspaProgWin.Forms
{
    partial class TextRuleEditForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labTextRule = new System.Windows.Forms.Label();
            this.txtTextRule = new System.Windows.Forms.TextBox();
            this.labPlaceholder = new System.Windows.Forms.Label();
            this.lstPlaceholder = new System.Windows.Forms.ListBox();
            this.btnInsert = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.labExample = new System.Windows.Forms.Label();
            this.txtExample = new System.Windows.Forms.TextBox();
            this.labPreview = new System.Windows.Forms.Label();
            this.txtPreview = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labTextRule
            // 
            this.labTextRule.AutoSize = true;
            this.labTextRule.Location = new System.Drawing.Point(12, 12);
            this.labTextRule.Name = "labTextRule";
            this.labTextRule.Size = new System.Drawing.Size(62, 13);
            this.labTextRule.TabIndex = 0;
            this.labTextRule.Text = "Text-Regel:";
            // 
            // txtTextRule
            // 
            this.txtTextRule.Font = new System.Drawing.Font("Courier New", 9F);
            this.txtTextRule.Location = new System.Drawing.Point(12, 30);
            this.txtTextRule.Name = "txtTextRule";
            this.txtTextRule.Size = new System.Drawing.Size(520, 21);
            this.txtTextRule.TabIndex = 1;
            this.txtTextRule.TextChanged += new System.EventHandler(this.txtTextRule_TextChanged);
            // 
            // labPlaceholder
            // 
            this.labPlaceholder.AutoSize = true;
            this.labPlaceholder.Location = new System.Drawing.Point(12, 62);
            this.labPlaceholder.Name = "labPlaceholder";
            this.labPlaceholder.Size = new System.Drawing.Size(65, 13);
            this.labPlaceholder.TabIndex = 2;
            this.labPlaceholder.Text = "Platzhalter:";
            // 
            // lstPlaceholder
            // 
            this.lstPlaceholder.FormattingEnabled = true;
            this.lstPlaceholder.Location = new System.Drawing.Point(12, 80);
            this.lstPlaceholder.Name = "lstPlaceholder";
            this.lstPlaceholder.Size = new System.Drawing.Size(200, 160);
            this.lstPlaceholder.TabIndex = 3;
            this.lstPlaceholder.SelectedIndexChanged += new System.EventHandler(this.lstPlaceholder_SelectedIndexChanged);
            this.lstPlaceholder.DoubleClick += new System.EventHandler(this.lstPlaceholder_DoubleClick);
            // 
            // btnInsert
            // 
            this.btnInsert.Location = new System.Drawing.Point(220, 80);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(90, 23);
            this.btnInsert.TabIndex = 4;
            this.btnInsert.Text = "Einfügen";
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(220, 110);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.Size = new System.Drawing.Size(312, 70);
            this.txtDescription.TabIndex = 5;
            this.txtDescription.TabStop = false;
            // 
            // labExample
            // 
            this.labExample.AutoSize = true;
            this.labExample.Location = new System.Drawing.Point(220, 196);
            this.labExample.Name = "labExample";
            this.labExample.Size = new System.Drawing.Size(73, 13);
            this.labExample.TabIndex = 6;
            this.labExample.Text = "Beispielwert:";
            // 
            // txtExample
            // 
            this.txtExample.Location = new System.Drawing.Point(220, 214);
            this.txtExample.Name = "txtExample";
            this.txtExample.Size = new System.Drawing.Size(312, 20);
            this.txtExample.TabIndex = 7;
            this.txtExample.TextChanged += new System.EventHandler(this.txtExample_TextChanged);
            // 
            // labPreview
            // 
            this.labPreview.AutoSize = true;
            this.labPreview.Location = new System.Drawing.Point(12, 252);
            this.labPreview.Name = "labPreview";
            this.labPreview.Size = new System.Drawing.Size(54, 13);
            this.labPreview.TabIndex = 8;
            this.labPreview.Text = "Vorschau:";
            // 
            // txtPreview
            // 
            this.txtPreview.Font = new System.Drawing.Font("Courier New", 9F);
            this.txtPreview.Location = new System.Drawing.Point(12, 270);
            this.txtPreview.Multiline = true;
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.ReadOnly = true;
            this.txtPreview.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtPreview.Size = new System.Drawing.Size(520, 60);
            this.txtPreview.TabIndex = 9;
            this.txtPreview.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(376, 342);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(457, 342);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // TextRuleEditForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(544, 377);
            this.Controls.Add(this.labTextRule);
            this.Controls.Add(this.txtTextRule);
            this.Controls.Add(this.labPlaceholder);
            this.Controls.Add(this.lstPlaceholder);
            this.Controls.Add(this.btnInsert);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.labExample);
            this.Controls.Add(this.txtExample);
            this.Controls.Add(this.labPreview);
            this.Controls.Add(this.txtPreview);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextRuleEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Text-Regel bearbeiten";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labTextRule;
        private System.Windows.Forms.TextBox txtTextRule;
        private System.Windows.Forms.Label labPlaceholder;
        private System.Windows.Forms.ListBox lstPlaceholder;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label labExample;
        private System.Windows.Forms.TextBox txtExample;
        private System.Windows.Forms.Label labPreview;
        private System.Windows.Forms.TextBox txtPreview;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
