/*
 * Loads the first worksheet of an Excel workbook into memory as rows of strings and serves them by
 * row and column through the base class's cell accessors. Load tries several OLE DB provider
 * settings in turn, and the first one that opens the file and reads the sheet wins. If every
 * attempt fails, LastError keeps the message of the last attempt. GetTotalRows, GetTotalCols and
 * GetCellContent read the stored rows, and ResetData empties them.
 */
namespace EspaProgWin.TextImport
{
    using EspaProgWin.DataClasses;
    using EspaProgWin.Printing;
    using Reports;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;

    public class ExcelImporter : ColumnScanningTextImporter
    {
        /// <summary>
        /// One string array per sheet row, each sized to m_columnCount; only OpenViaOleDb fills it.
        /// </summary>
        private List<String[]> m_rows = new List<string[]>();
        private int m_columnCount = 0;
        private string m_lastError = "";

        public string LastError
        {
            get { return m_lastError; }
            set { m_lastError = value; }
        }

        #region implementation of ITextImport
        public override string ImportFileDescriptionText { get { return new multiLanguage._Text("Excel Datei"); } }

        public override string ImportFileExtension { get { return "*.xls;*.xlsx"; } }

        public override string ImportHint { get { return "Excel Import"; } }
        #endregion

        public override void ResetData()
        {
            m_rows.Clear();
            m_columnCount = 0;
        }

        public override bool Load(string _filename)
        {
            return OpenViaOleDb(_filename);
        }

        // Open excel with OleDb adapter
        private bool OpenViaOleDb(string filename) {
            // These are tried in order: the ACE provider in xlsx mode, then ACE and Jet in legacy
            // xls mode. HDR=NO keeps the first sheet row as data, and IMEX=1 reads mixed-type
            // columns as text.
            string[] connectionStrings = { 
              "Provider=Microsoft.ACE.OLEDB.12.0; Data Source={0}; Extended Properties='Excel 12.0 Xml; HDR=NO; IMEX=1';",
              "Provider=Microsoft.ACE.OLEDB.12.0; Data Source={0}; Extended Properties='Excel 8.0; HDR=NO; IMEX=1';",
              "Provider=Microsoft.Jet.OLEDB.4.0; Data Source={0}; Extended Properties='Excel 8.0; HDR=NO; IMEX=1';" 
            };
            foreach (string connectionString in connectionStrings) {
                try
                {
                    var connection=  String.Format(connectionString, filename);
                    using (OleDbConnection connexion = new OleDbConnection(connection))
                    {
                        connexion.Open();
                        // Restricting TABLE_TYPE to "Table" lists the sheets, and column 2 of a
                        // schema row is TABLE_NAME, so the first listed sheet is read. If no sheet
                        // is listed, indexing row 0 throws and the next provider is tried.
                        DataTable sheet = connexion.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] { null, null, null, "Table" });
                        String first_sheet_name = sheet.Rows[0][2].ToString();
                        String sheetQuery = String.Format("SELECT * FROM [{0}]", first_sheet_name);
                        // The adapter gets the connection string rather than the open connection,
                        // so Fill opens a connection of its own.
                        OleDbDataAdapter da = new OleDbDataAdapter(sheetQuery, connection);
                        DataSet dataSet = new DataSet();
                        da.Fill(dataSet);
                        DataTable excelSheet = dataSet.Tables[0];
                        m_columnCount = excelSheet.Columns.Count;
                        for (int i = 0; i < excelSheet.Rows.Count; i++)
                        {
                            DataRow row = excelSheet.Rows[i];
                            string[] items = new string[m_columnCount];
                            for (int c = 0; c < row.ItemArray.Length; c++)
                            {
                                // Empty cells come back as DBNull, whose ToString gives an empty
                                // string.
                                var cell = row.ItemArray[c].ToString();
                                items[c] = cell;
                            }
                            m_rows.Add(items);
                        }
                        m_lastError = "";
                        return true;
                    }
                }
                catch (Exception ex) {
                    m_lastError = ex.Message;
                }
                
            }
            return false;
        }

        public override int GetTotalCols()
        {
            return m_columnCount;
        }

        public override int GetTotalRows()
        {
            return m_rows.Count;
        }
        /// <summary>
        /// A row or column index outside the stored range, including a negative one, yields an
        /// empty string instead of throwing.
        /// </summary>
        public override string GetCellContent(int _row, int _col)
        {
            if (_row >= 0 && _row < m_rows.Count)
            {
                string[] cols = m_rows[_row];
                if (_col >= 0 && _col < cols.Length)
                    return cols[_col];
            }
            return "";
        }
    }
}
