/*
 * A view model for the settings window. It loads the general settings through an application
 * handler and the server settings from their own store at construction. Save writes both back and
 * applies the general settings.
 */
using GarneNo.Models.Platform;
using GarneNo.Models.Data;
using GarneNo.Models.Utils;
using System.Collections.Generic;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Platform;
using System.Windows.Media;
using System.Drawing;

namespace GarneNo.ViewModels.Windows
{
    public class VmSetting
    {
        public SettingGeneral General { get; }
        public List<string> Apis { get; } = new List<string> { "MSM API", "NORDAZA API" };
        public SettingServer Server { get; } = new SettingServer();
        ImageSource exclamationImageSource;
        /// <summary>
        /// Created on first read and reused for every later read.
        /// </summary>
        public ImageSource ExclamationImageSource => exclamationImageSource ?? (exclamationImageSource = new ImageUtil().ImageSourceFromIcon(SystemIcons.Exclamation));

        public VmSetting()
        {
            // General is whatever the load handler returns; with no handler registered it stays
            // null.
            General = App.Current.LoadSettingGeneralHandler?.Invoke();
            Server.Load();
        }

        public void Save()
        {
            // Hands the settings to the save handler first, then applies them, then saves the
            // server settings.
            App.Current.SaveSettingGeneralHandler?.Invoke(General);
            General.Apply();
            Server.Save();
        }
    }
}
