/*
 * Keeps named configuration strings, plus one selected name, in a DataSet that is persisted as
 * XML. The constructor loads the file, or builds empty tables, and sets primary keys so entries
 * can be found by name. Every setter writes the whole set back to the file right away.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using System.Data;
using System.IO;
namespace RalvaZo.WPF.ViewModels.Windows {
    public class CfgDataSet {
        private const string cDataName = "CfgParam";
        /// <summary>
        /// These give the names "SetCfgParam", "TableCfgParam" and "SelectionCfgParam"; a loaded
        /// file must use the same names.
        /// </summary>
        private string SetName => "Set" + cDataName;
        private string TabNameCfg => "Table" + cDataName;
        private string TabNameSel => "Selection" + cDataName;
        private string CfgFileName { get; }
        private DataSet SetCfg { get; }
        public DataTable TabCfg { get; }
        private DataTable TabSel { get; }
        /// <summary>
        /// The selection is the first cell of the first row of the selection table; a row is added
        /// the first time one is set.
        /// </summary>
        public string Selection {
            get => Ex.Try(() => {
                return TabSel.Rows.Count > 0 ? TabSel.Rows[0][0] as string : string.Empty;
            }, string.Empty);
            set {
                if (TabSel.Rows.Count > 0) { this.TabSel.Rows[0][0] = value; } else {
                    TabSel.Rows.Add(value);
                }
                SaveCfgSet();
            }
        }
        /// <summary>
        /// Gives the row position of the selected name in the configuration table, or -1 when
        /// nothing is selected or the name is unknown; 0 is the fallback passed to Ex.Try.
        /// </summary>
        public int SelectedIndex {
            get => Ex.Try(() => {
                string currSelection = Selection;
                if (!string.IsNullOrEmpty(currSelection) && TabCfg.Rows.Contains(currSelection)) {
                    DataRow currRow = TabCfg.Rows.Find(currSelection);
                    return TabCfg.Rows.IndexOf(currRow);
                }
                return -1;
            }, 0);
        }
        public string SelectedParameter => Ex.Try(() => GetConfig(Selection));
        public CfgDataSet(string cfgFileName) {
            CfgFileName = cfgFileName;
            // A file whose DataSet name differs is rejected with ArgumentException. A table
            // missing from the file is created below. With no file, nothing is written until a
            // setter saves.
            if (File.Exists(CfgFileName)) {
                SetCfg = new DataSet();
                LoadCfgSet();
                if (!SetName.Equals(SetCfg.DataSetName)) {
                    throw new System.ArgumentException("DataSet name \"" + SetCfg.DataSetName + "\" does not match in " + CfgFileName);
                }
                TabCfg = SetCfg.Tables[TabNameCfg];
                TabSel = SetCfg.Tables[TabNameSel];
            } else {
                SetCfg = new DataSet(SetName);
            }
            if (TabCfg == null) {
                TabCfg = new DataTable(TabNameCfg);
                SetCfg.Tables.Add(TabCfg);
                TabCfg.Columns.Add("Name", typeof(string));
                TabCfg.Columns.Add("Parameter", typeof(string));
            }
            if (TabSel == null) {
                TabSel = new DataTable(TabNameSel);
                SetCfg.Tables.Add(TabSel);
                TabSel.Columns.Add("Selection", typeof(string));
            }
            // Rows.Contains and Rows.Find need a primary key, so names must be unique in the
            // configuration table.
            TabCfg.PrimaryKey = new[] { TabCfg.Columns["Name"] };
            TabSel.PrimaryKey = new[] { TabSel.Columns["Selection"] };
        }
        private void SaveCfgSet() => SetCfg.WriteXml(CfgFileName);
        private void LoadCfgSet() => SetCfg.ReadXml(CfgFileName);
        public string GetConfig(string name) {
            // Returns the Parameter column, or null when the name is absent.
            if (TabCfg.Rows.Contains(name)) { return TabCfg.Rows.Find(name)[1] as string; } return null;
        }
        /// <summary>
        /// Renames, updates, deletes or adds an entry by name. A rename removes the old row and
        /// reinserts at the same position. For example, with rows [A,B,C], SetConfig("X","p","B")
        /// removes B at position 1 and inserts X there, giving [A,X,C].
        /// </summary>
        public void SetConfig(string name, string parameter = null, string oldName = null) {
            int insertingRowIndex = -1;
            if (!string.IsNullOrEmpty(oldName) && TabCfg.Rows.Contains(oldName)) {
                DataRow row = TabCfg.Rows.Find(oldName);
                insertingRowIndex = TabCfg.Rows.IndexOf(row);
                TabCfg.Rows.Remove(row);
            }
            if (TabCfg.Rows.Contains(name)) {
                // A null parameter deletes an existing entry.
                if (parameter == null) {
                    TabCfg.Rows.Remove(TabCfg.Rows.Find(name));
                } else {
                    TabCfg.Rows.Find(name)[1] = parameter;
                }
            } else {
                if (parameter == null) { return; }
                // If the old row was last, its position now equals the row count, so Add puts it
                // back at the end anyway.
                if (insertingRowIndex > -1 && insertingRowIndex < TabCfg.Rows.Count) {
                    DataRow row = TabCfg.NewRow();
                    row[0] = name;
                    row[1] = parameter;
                    TabCfg.Rows.InsertAt(row, insertingRowIndex);
                } else {
                    TabCfg.Rows.Add(name, parameter);
                }
            }
            SaveCfgSet();
        }
    }
}
