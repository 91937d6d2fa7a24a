/*
 * Checks that CfgDataSet keeps named parameter strings in an XML file. Every change is read back
 * through a new instance on the same file, and SetConfig with only a name removes that entry.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using RalvaZo.WPF.ViewModels.Windows;
using Xunit;

namespace Security.Tests
{
    public class CfgDataSetTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a random file name; the constructor does not create the file,
        /// and Dispose deletes it after the test.
        /// </summary>
        private readonly string rFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

        public void Dispose() => File.Delete(rFile);

        private string[] Names(CfgDataSet cfg) => cfg.TabCfg.Rows.Cast<DataRow>().Select(x => (string)x[0]).ToArray();

        [Fact]
        public void SavesLoadsAndDeletesParameterSets()
        {
            var cfg = new CfgDataSet(rFile);
            Assert.False(File.Exists(rFile));
            cfg.SetConfig("Praxis", "/ip 127.0.0.1 /port 2000 /s SYS");
            cfg.SetConfig("Labor", "/ip 127.0.0.2 /s LAB");
            // The selection is stored as well, so a fresh load finds index 1, the position of
            // "Labor".
            cfg.Selection = "Labor";

            var loaded = new CfgDataSet(rFile);
            Assert.Equal(new[] { "Praxis", "Labor" }, Names(loaded));
            Assert.Equal(1, loaded.SelectedIndex);
            Assert.Equal("/ip 127.0.0.2 /s LAB", loaded.SelectedParameter);

            loaded.SetConfig("Labor");
            var reloaded = new CfgDataSet(rFile);
            Assert.Equal(new[] { "Praxis" }, Names(reloaded));
            Assert.Equal("/ip 127.0.0.1 /port 2000 /s SYS", reloaded.GetConfig("Praxis"));
            // Removing the selected entry leaves no selection, which shows as index -1.
            Assert.Equal(-1, reloaded.SelectedIndex);
        }

        [Fact]
        public void RenameKeepsPosition()
        {
            var cfg = new CfgDataSet(rFile);
            cfg.SetConfig("A", "1");
            cfg.SetConfig("B", "2");
            // The third argument names the entry to replace, so "C" takes the first position of
            // "A" instead of being appended.
            cfg.SetConfig("C", "3", "A");
            Assert.Equal(new[] { "C", "B" }, Names(new CfgDataSet(rFile)));
        }
    }
}
