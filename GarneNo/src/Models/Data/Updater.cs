/*
 * Compares the built-in current version with the latest version number and, after the user
 * confirms, downloads the setup file to the temp directory and reinstalls the product through
 * msiexec. CheckUpdate parses, compares, asks and then calls Update; TryCheckUpdate passes
 * CheckUpdate to Ex.Try with a handler that shows an error box.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;
using GarneNo.Models.Platform;
using System;
using System.IO;

namespace GarneNo.Models.Data {
  public class Updater {
    public const string cProductCode = "{D7A7DABA-8BBC-4F91-ADAB-8F1CE7169CCE}";
    public readonly Version rCurrentVersion = new Version("2019.10.803.1298");

    private string FetchLastVersionNumber() {
      return "2019.10.803.1298";
    }

    private string FetchLastVersionUrl() {
      return "https://downloads.example/Downloads/GarneNo/2019.10.803.1214.zip";
    }

    private void Update() {
      string path = FetchLastVersionUrl();
      // The local copy keeps the file name from the end of the download path.
      string fileName = Path.GetFileName(path);
      var newSetup = new FileInfo(Path.Combine(Env.DirTemp, fileName));
      WebClientUtil.DownloadFile(path, newSetup);
      var installer = new Msiexec();
      // The fixed product code identifies which installed product msiexec reinstalls from the
      // downloaded file.
      installer.Reinstall(cProductCode, newSetup.FullName);
    }

    public void CheckUpdate() {
      Version lastVersion = Version.Parse(FetchLastVersionNumber());
      // Equal versions count as up to date; only a strictly newer latest version reaches the
      // prompt.
      if (rCurrentVersion >= lastVersion) {
        App.Current.MsgBox("Keine neue Version gefunden!", MsgLevel.Information);
        return;
      }
      // Declining the question ends the check without downloading anything.
      if (!App.Current.QuestionBox2($"Neue version {lastVersion} gefunden!\nWillst du jetzt aktualisieren?", MsgLevel.Question)) return;
      Update();
    }

    public bool TryCheckUpdate() => Ex.Try(
      () => { CheckUpdate(); },
      ex => { App.Current?.MsgBox("Failed to check update!", MsgLevel.Error); }
    );
  }
}
