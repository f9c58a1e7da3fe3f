using System.IO;
using System.Linq;
using System.Windows.Forms;
using Reports;

namespace EspaProgWin
{
    public partial class MainWindow
    {
        /// <summary>
        /// Datei > Drucken...: Druckvorschau und Druck der Konfiguration.
        /// </summary>
        private void PrintConfiguration()
        {
            string caption = "EspaProg-Win " + _Text("Konfiguration");
            if (!string.IsNullOrEmpty(m_fileName))
                caption += " " + Path.GetFileName(m_fileName);
            ShowReportPreview(mainView.CreateReport(caption));
        }

        /// <summary>
        /// Zeigt einen Report (XML) in der Druckvorschau, aus der er gedruckt wird.
        /// </summary>
        private void ShowReportPreview(string _report)
        {
            using (ReportDocument document = new ReportDocument(_report))
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                dialog.Bounds = Screen.FromControl(this).WorkingArea;

                // Monos Druckvorschau (ToolBar statt ToolStrip) druckt mit ihrem Drucken-Knopf (dem ersten) nicht selbst
                foreach (ToolBar toolBar in dialog.Controls.OfType<ToolBar>())
                {
                    toolBar.ButtonClick += (sender, e) =>
                    {
                        if (e.Button == toolBar.Buttons[0])
                        {
                            using (ReportDocument printDocument = new ReportDocument(_report))
                                printDocument.Print();
                        }
                    };
                }

                dialog.ShowDialog(this);
            }
        }
    }
}
