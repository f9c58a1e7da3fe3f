namespace EspaProgWin.UserControls
{
    partial class MainView
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.tabViews = new System.Windows.Forms.TabControl();
            this.tabRules = new System.Windows.Forms.TabPage();
            this.listRules = new System.Windows.Forms.ListView();
            this.tabExclusions = new System.Windows.Forms.TabPage();
            this.listExclusions = new System.Windows.Forms.ListView();
            this.tabPagers = new System.Windows.Forms.TabPage();
            this.listPagers = new System.Windows.Forms.ListView();
            this.tabPagerGroups = new System.Windows.Forms.TabPage();
            this.listPagerGroups = new System.Windows.Forms.ListView();
            this.tabElementTexts = new System.Windows.Forms.TabPage();
            this.elementTextCtrl = new EspaProgWin.UserControls.ElementTextObjectListCtrl();
            this.tabSettings = new System.Windows.Forms.TabPage();
            this.settingsList = new EspaProgWin.UserControls.DetailsViewObjectList();
            this.detailsList = new EspaProgWin.UserControls.DetailsViewObjectList();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.tabViews.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitMain.Panel1.Controls.Add(this.tabViews);
            this.splitMain.Panel2.Controls.Add(this.detailsList);
            this.splitMain.Size = new System.Drawing.Size(900, 600);
            this.splitMain.SplitterDistance = 400;
            this.splitMain.TabIndex = 0;
            // 
            // tabViews
            // 
            this.tabViews.Controls.Add(this.tabRules);
            this.tabViews.Controls.Add(this.tabExclusions);
            this.tabViews.Controls.Add(this.tabPagers);
            this.tabViews.Controls.Add(this.tabPagerGroups);
            this.tabViews.Controls.Add(this.tabElementTexts);
            this.tabViews.Controls.Add(this.tabSettings);
            this.tabViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabViews.Name = "tabViews";
            this.tabViews.TabIndex = 0;
            this.tabViews.SelectedIndexChanged += new System.EventHandler(this.tabViews_SelectedIndexChanged);
            // 
            // tabRules
            // 
            this.tabRules.Controls.Add(this.listRules);
            this.tabRules.Name = "tabRules";
            this.tabRules.Text = EspaProgWin.MainWindow._Text("Regeln");
            // 
            // listRules
            // 
            this.listRules.Columns.AddRange(CreateColumns("Name", "Ereignis", "Gruppe von", "Gruppe bis", "Melder von", "Melder bis", "Auslösung", "Empfänger"));
            this.listRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listRules.FullRowSelect = true;
            this.listRules.GridLines = true;
            this.listRules.HideSelection = false;
            this.listRules.MultiSelect = false;
            this.listRules.Name = "listRules";
            this.listRules.View = System.Windows.Forms.View.Details;
            this.listRules.SelectedIndexChanged += new System.EventHandler(this.listRules_SelectedIndexChanged);
            // 
            // tabExclusions
            // 
            this.tabExclusions.Controls.Add(this.listExclusions);
            this.tabExclusions.Name = "tabExclusions";
            this.tabExclusions.Text = EspaProgWin.MainWindow._Text("Ausnahmen");
            // 
            // listExclusions
            // 
            this.listExclusions.Columns.AddRange(CreateColumns("Name", "Ereignis", "Gruppe von", "Gruppe bis", "Melder von", "Melder bis", "Auslösung", "Empfänger"));
            this.listExclusions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listExclusions.FullRowSelect = true;
            this.listExclusions.GridLines = true;
            this.listExclusions.HideSelection = false;
            this.listExclusions.MultiSelect = false;
            this.listExclusions.Name = "listExclusions";
            this.listExclusions.View = System.Windows.Forms.View.Details;
            this.listExclusions.SelectedIndexChanged += new System.EventHandler(this.listExclusions_SelectedIndexChanged);
            // 
            // tabPagers
            // 
            this.tabPagers.Controls.Add(this.listPagers);
            this.tabPagers.Name = "tabPagers";
            this.tabPagers.Text = EspaProgWin.MainWindow._Text("Empfänger");
            // 
            // listPagers
            // 
            this.listPagers.Columns.AddRange(CreateColumns("Name", "Ziel"));
            this.listPagers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPagers.FullRowSelect = true;
            this.listPagers.GridLines = true;
            this.listPagers.HideSelection = false;
            this.listPagers.MultiSelect = false;
            this.listPagers.Name = "listPagers";
            this.listPagers.View = System.Windows.Forms.View.Details;
            this.listPagers.SelectedIndexChanged += new System.EventHandler(this.listPagers_SelectedIndexChanged);
            // 
            // tabPagerGroups
            // 
            this.tabPagerGroups.Controls.Add(this.listPagerGroups);
            this.tabPagerGroups.Name = "tabPagerGroups";
            this.tabPagerGroups.Text = EspaProgWin.MainWindow._Text("Empfängergruppen");
            // 
            // listPagerGroups
            // 
            this.listPagerGroups.Columns.AddRange(CreateColumns("Gruppenname", "Empfänger"));
            this.listPagerGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPagerGroups.FullRowSelect = true;
            this.listPagerGroups.GridLines = true;
            this.listPagerGroups.HideSelection = false;
            this.listPagerGroups.MultiSelect = false;
            this.listPagerGroups.Name = "listPagerGroups";
            this.listPagerGroups.View = System.Windows.Forms.View.Details;
            this.listPagerGroups.SelectedIndexChanged += new System.EventHandler(this.listPagerGroups_SelectedIndexChanged);
            // 
            // tabElementTexts
            // 
            this.tabElementTexts.Controls.Add(this.elementTextCtrl);
            this.tabElementTexts.Name = "tabElementTexts";
            this.tabElementTexts.Text = EspaProgWin.MainWindow._Text("Elementtexte");
            // 
            // elementTextCtrl
            // 
            this.elementTextCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementTextCtrl.Name = "elementTextCtrl";
            this.elementTextCtrl.ObjectListCtrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.elementTextCtrl_KeyDown);
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.settingsList);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Text = EspaProgWin.MainWindow._Text("Einstellungen");
            // 
            // settingsList
            // 
            this.settingsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsList.FullRowSelect = true;
            this.settingsList.GridLines = true;
            this.settingsList.HideSelection = false;
            this.settingsList.MultiSelect = false;
            this.settingsList.Name = "settingsList";
            this.settingsList.DoubleClick += new System.EventHandler(this.settingsList_DoubleClick);
            // 
            // detailsList
            // 
            this.detailsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsList.FullRowSelect = true;
            this.detailsList.GridLines = true;
            this.detailsList.Name = "detailsList";
            // 
            // MainView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitMain);
            this.Name = "MainView";
            this.Size = new System.Drawing.Size(900, 600);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.tabViews.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private static System.Windows.Forms.ColumnHeader[] CreateColumns(params string[] _texts)
        {
            System.Windows.Forms.ColumnHeader[] columns = new System.Windows.Forms.ColumnHeader[_texts.Length];
            for (int i = 0; i < _texts.Length; i++)
            {
                columns[i] = new System.Windows.Forms.ColumnHeader();
                columns[i].Text = EspaProgWin.MainWindow._Text(_texts[i]);
                columns[i].Width = 110;
            }
            return columns;
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.TabControl tabViews;
        private System.Windows.Forms.TabPage tabRules;
        private System.Windows.Forms.ListView listRules;
        private System.Windows.Forms.TabPage tabExclusions;
        private System.Windows.Forms.ListView listExclusions;
        private System.Windows.Forms.TabPage tabPagers;
        private System.Windows.Forms.ListView listPagers;
        private System.Windows.Forms.TabPage tabPagerGroups;
        private System.Windows.Forms.ListView listPagerGroups;
        private System.Windows.Forms.TabPage tabElementTexts;
        private EspaProgWin.UserControls.ElementTextObjectListCtrl elementTextCtrl;
        private System.Windows.Forms.TabPage tabSettings;
        private EspaProgWin.UserControls.DetailsViewObjectList settingsList;
        private EspaProgWin.UserControls.DetailsViewObjectList detailsList;
    }
}
