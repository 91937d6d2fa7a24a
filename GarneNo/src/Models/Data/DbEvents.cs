/*
 * Polls the database for pending client-side events and runs a handler for each one it finds.
 * CheckVariables reads the variables registered in DbVariableEvents, kills them in the same query,
 * and passes each non-empty value to its handler by position. CheckEvents asks which event nodes
 * exist under ^QTEMP(%JOB,name) and runs the matching RelayCommand for each, killing the node
 * afterwards. Check runs both passes in that order, while CheckTse polls only TSE_WORM.
 * ImageResize reads its six arguments from subnodes of its own event node.
 */
using RalvaZo;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;
using GarneNo.Models.Platform;
using GarneNo.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace GarneNo.Models.Data
{
  public class DbEvents
  {
    /// <summary>
    /// Handlers keyed by database variable name. CheckVariables pairs the position of each entry
    /// with the position of its value in the query result.
    /// </summary>
    private readonly ReadOnlyDictionary<string, Action<string>> DbVariableEvents;
    private readonly ReadOnlyDictionary<string, RelayCommand<string>> rEventDict;
    private readonly VmChildDialog VmChildDialog;
    public DbEvents(VmChildDialog vmChildDialog)
    {
      VmChildDialog = vmChildDialog;
      DbVariableEvents = new ReadOnlyDictionary<string, Action<string>>(
        new Dictionary<string, Action<string>>
        {
                { "%SOUND", PlaySound }
        }
      );
      // The two worm commands can execute only while VmChildDialog.IsWormInited. CheckEvents
      // filters on CanExecute, so their nodes are not even queried otherwise.
      rEventDict = new ReadOnlyDictionary<string, RelayCommand<string>>(
        new Dictionary<string, RelayCommand<string>>
        {
                { "TSE_WORM_SETUP", new RelayCommand<string>(x => Worm.Setup(), x => VmChildDialog.IsWormInited) },
                { "TSE_WORM", new RelayCommand<string>(x => Worm.Transact(), x => VmChildDialog.IsWormInited)},
                { "IMAGE_RESIZE", new RelayCommand<string>(ImageResize) },
        }
      );
    }
    void CheckVariables()
    {
      // The query writes every $G value separated by $C(127) and then kills the variables, so each
      // value is handled once. With only %SOUND registered it is "W $G(%SOUND) K %SOUND ". Empty
      // values are dropped, but their index is kept, so positions still match the entries.
      foreach (var x in App.Current.DbUsage.QueryDb("W " + string.Join(",$C(127)," ,
        DbVariableEvents.Select(x => "$G(" + x.Key + ")")) + " K "
        + string.Join(",", DbVariableEvents.Select(x => x.Key)) + " ").Split(AppChars.DELIM2).Select((x, i) => new { Value = x, Index = i }).Where(x => !string.IsNullOrEmpty(x.Value)))
      {
        // ElementAtOrDefault yields null for a surplus field, and ?. then skips it.
        DbVariableEvents.Values.ElementAtOrDefault(x.Index)?.Invoke(x.Value);
      }
    }
    public void CheckEvents(ICollection<string> eventNames = null)
    {
      // A null argument means every registered event. Any name passed in must be a key of
      // rEventDict, because the indexer throws otherwise.
      if (eventNames == null) eventNames = rEventDict.Keys;

      // Each event becomes "S Q=$D(^QTEMP(%JOB,\"NAME\")) W:Q \"NAME\",$C(127),Q,$C(27)". The name
      // is written only when its node exists, with one record ending in $C(27) per event.
      var eventNames_r = string.Join(" ", eventNames.Where(x => rEventDict[x].CanExecute(x))
          .Select(x => "\"" + x + "\"")
          .Select(x => "S Q=$D(^QTEMP(%JOB," + x + ")) W:Q " + x + ",$C(127),Q,$C(27)"));
      // When no event can execute, no query is sent. "N Q" keeps Q local to the query.
      if (!string.IsNullOrEmpty(eventNames_r))
        foreach (var x in App.Current.DbUsage.QueryDb("N Q " + eventNames_r)
            .TrimSplit(AppChars.ESC).Select(x => x.Split(AppChars.DELIM2)).Select(x => x[0]))
        {
          try
          {
            // The event name is passed as the parameter, and ImageResize uses it to find its
            // argument nodes.
            rEventDict[x].Execute(x);
          }
          finally
          {
            // The node is killed even if the handler throws. The exception still propagates and
            // stops the remaining events.
            App.Current.DbUsage.QueryDb("K ^QTEMP(%JOB,\"" + x + "\") ");
          }
        }
    }
    public void Check()
    {
      CheckVariables();
      CheckEvents();
    }
    public void CheckTse()
    {
      CheckEvents(new[] { "TSE_WORM" });
    }
    private void PlaySound(string eventValue)
    {
      Ex.TryTask(() =>
      {
        // A new, not yet existing file in the Audios temp folder, so earlier sounds are not
        // overwritten.
        var fn = FileUtil.GenNonexistFileName(Path.Combine(GarneNo.Models.Platform.Env.DirTemp, "Audios"), "playing", ".mp3");
        // The variable's value is used as a DbArray reference, and its base64 content is written
        // to the file as bytes.
        new FileInfo(fn).Write(new DbArray(eventValue).FetchBase64Source());
        var uri = new Uri(fn, UriKind.Absolute);
        MediaPlayer mplayer = new MediaPlayer();
        mplayer.Open(uri);
        mplayer.Play();
      }, AApp.Current.MsgBox);
    }
    private void ImageResize(string evnetName)
    {
      // The order here fixes the indexes of argvs below.
      var evnetName_r = new[]{
          "SOURCE",
          "WIDTH",
          "HEIGHT",
          "SAVETO",
          "RMSOURCE",
          "NOTSMALLER",
          }.Select(x => "$G(^QTEMP(%JOB,\"" + evnetName + "\",\"" + x + "\")),$C(127)");
      // The six values are written separated by $C(127).
      var argvs = App.Current.DbUsage.Execute("W " + string.Join(",", evnetName_r), false)
          .TrimSplit(AppChars.DELIM2);
      var source = new FileInfo(argvs[0]);
      // Convert.ToUInt16 throws on text that is not a number from 0 to 65535.
      int newWidth = Convert.ToUInt16(argvs[1]);
      int newHeight = Convert.ToUInt16(argvs[2]);
      var saveto = argvs[3];
      var shouldRmSource = argvs[4].Trim().Equals("1");
      var shouldNotUseSmallerSize = argvs[5].Trim().Equals("1");
      source.OpenImage(image =>
      {
        // Unless NOTSMALLER is "1", each side is clamped to the original independently, so the
        // image is never enlarged. A WIDTH of 1024 and a HEIGHT of 768 on an 800x600 image gives
        // 800x600.
        if (!shouldNotUseSmallerSize)
        {
          newWidth = Math.Min(newWidth, image.Width);
          newHeight = Math.Min(newHeight, image.Height);
        }
        var parsedSaveTo = saveto.ParseFileName();
        // A directory target keeps the source file name.
        if (parsedSaveTo is DirectoryInfo)
          saveto = Path.Combine(parsedSaveTo.FullName, source.Name);
        else
          saveto = parsedSaveTo.FullName;

        FileInfo saveto1 = new FileInfo(saveto);
        Action<Image> SaveLoadImage = img =>
        {
            saveto1.Directory.Create();
            // Saves in the format of the source image.
            img.Save(saveto1.FullName, image.RawFormat);

            // The source is deleted only when RMSOURCE is "1" and the target path differs from it.
            if(shouldRmSource && !source.FullName.Equals(saveto1.FullName))
            {
              source.Delete();
            }

          };
        // Same size and same path means nothing to do. Same size with a different path saves an
        // unchanged copy, and any other size saves a resized bitmap.
        if (newWidth == image.Width && newHeight == image.Height)
        {
          if (source.FullName.Equals(saveto1.FullName))
            return;
        }
        else
        {
          using (var bitmap = new Bitmap(image, newWidth, newHeight))
            SaveLoadImage(bitmap);
          return;
        }
        SaveLoadImage(image);
      });
    }
  }
}
