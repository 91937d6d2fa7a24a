/*
 * Holds the server connection settings as MutableValue fields mirrored to Cfg keys. A change to
 * any field goes to OnDataChanged, which passes IsChangedHandler whether any field differs from
 * its applied value. Load reads Cfg and applies each value as the new baseline. Save writes every
 * field back and then applies them. Apply accepts edits without writing them.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;
using GarneNo.Models.Config;
using GarneNo.Models.Platform;
using System;

namespace GarneNo.Models.Data {
  public class SettingServer {
    public RegCfg Cfg { get; } = new RegCfg();
    public EventValue<bool> IsChanged;
    private Action<bool> IsChangedHandler;

    public MutableValue<bool> IsRemote { get; } = new MutableValue<bool>(true);
    public MutableValue<string> Database { get; } = new MutableValue<string>(string.Empty);
    public MutableValue<int> DbApi { get; } = new MutableValue<int>(1);
    public MutableValue<string> Host { get; } = new MutableValue<string>(string.Empty);
    public MutableValue<string> Port { get; } = new MutableValue<string>(string.Empty);
    public MutableValue<string> PartitionSize { get; } = new MutableValue<string>(string.Empty);
    public MutableValue<string> TelnetPort { get; } = new MutableValue<string>(string.Empty);
    public MutableValue<string> UciVg { get; } = new MutableValue<string>(string.Empty);

    // Constructors

    public SettingServer() {
      // EventValue fills in IsChangedHandler through the ref parameter, and OnDataChanged reaches
      // IsChanged only through that handler.
      IsChanged = new EventValue<bool>(false, ref IsChangedHandler);
      IsRemote.PropertyChanged += OnDataChanged;
      Database.PropertyChanged += OnDataChanged;
      DbApi.PropertyChanged += OnDataChanged;
      Host.PropertyChanged += OnDataChanged;
      Port.PropertyChanged += OnDataChanged;
      PartitionSize.PropertyChanged += OnDataChanged;
      TelnetPort.PropertyChanged += OnDataChanged;
      UciVg.PropertyChanged += OnDataChanged;
    }

    // Functions

    private void OnDataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      IsChangedHandler?.Invoke(IsRemote.IsValueChanged || Database.IsValueChanged || DbApi.IsValueChanged || Host.IsValueChanged || Port.IsValueChanged || PartitionSize.IsValueChanged || TelnetPort.IsValueChanged || UciVg.IsValueChanged);
    }

    public void Load() {
      // Any stored value other than "0", including a missing one, counts as remote.
      IsRemote.Value = !"0".Equals(Cfg.Get("RemoteConnection"));
      // Applying right after each assignment makes the loaded value the baseline that
      // IsValueChanged compares against.
      IsRemote.Apply();
      Database.Value = Cfg.Get("DBname");
      Database.Apply();
      // An unparsable APIType falls back to 1; a parsed 2.7 would be truncated to 2 by the cast.
      DbApi.Value = (int)(NumberUtil.ParseNumber(Cfg.Get("APIType")) ?? 1d);
      DbApi.Apply();
      Host.Value = Cfg.Get("IPaddress");
      Host.Apply();
      Port.Value = Cfg.Get("APIport");
      Port.Apply();
      PartitionSize.Value = Cfg.Get("PartitionSize");
      PartitionSize.Apply();
      TelnetPort.Value = Cfg.Get("TelnetPort");
      TelnetPort.Apply();
      UciVg.Value = Cfg.Get("UCIandVG");
      UciVg.Apply();
    }

    public void Save() {
      Cfg.TrySet("RemoteConnection", IsRemote.Value ? "1" : "0");
      Cfg.TrySet("DBname", Database.Value);
      Cfg.TrySet("APIType", $"{DbApi.Value}");
      Cfg.TrySet("IPaddress", Host.Value);
      Cfg.TrySet("APIport", Port.Value);
      Cfg.TrySet("PartitionSize", PartitionSize.Value);
      Cfg.TrySet("TelnetPort", TelnetPort.Value);
      Cfg.TrySet("UCIandVG", UciVg.Value);
      // The values just written become the new baseline for IsValueChanged, so the form no longer
      // counts them as edits.
      Apply();
    }

    public void Apply() {
      IsRemote.Apply();
      Database.Apply();
      DbApi.Apply();
      Host.Apply();
      Port.Apply();
      PartitionSize.Apply();
      TelnetPort.Apply();
      UciVg.Apply();
    }
  }
}
