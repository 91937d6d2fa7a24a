/*
 * View model that keeps a configuration file name, saves it through CfgParam and loads a
 * CfgDataSet from it. Setting CfgFileName.Value fires its Changed handler. The handler refreshes
 * the display text, stores the name and, for a non-empty name, builds a new data set.
 */
using System.Windows;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Cfg;

namespace RalvaZo.WPF.ViewModels.Windows
{
    public class VmWinCfgParam : VmNotifyItem
    {
        private CfgDataSet cfgDataSet;
        public SharedEventValue<string> CfgFileName = new SharedEventValue<string>(string.Empty);

        public string CfgFileNameDisplay => !string.IsNullOrEmpty(CfgFileName.Value) ? CfgFileName.Value : "Bitte geben Sie einen Dateinamen an!";
        private CfgParam Cfg { get; } = new CfgParam();

        public CfgDataSet CfgDataSet
        {
            get => cfgDataSet;
            private set => SetProperty(ref cfgDataSet, value);
        }
        
        public bool HasCfgDataSet => this.CfgDataSet != null;

        public VmWinCfgParam()
        {
            CfgFileName.Changed += () =>
            {
                NotifyPropertyChanged(nameof(CfgFileNameDisplay));
                this.Cfg.Set(CfgFileName.Value);

                // An empty name leaves the previous CfgDataSet and HasCfgDataSet unchanged.
                if (!string.IsNullOrEmpty(CfgFileName.Value))
                {
                    CfgDataSet = MsgBoxTry(() => new CfgDataSet(CfgFileName.Value), null);

                    NotifyPropertyChanged(nameof(HasCfgDataSet));
                }
            };

            // The handler is attached first so that assigning the stored name at startup can run
            // it and load the data set.
            this.CfgFileName.Value = Cfg.Get();
        }
    }
}
