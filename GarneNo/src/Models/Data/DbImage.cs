/*
 * Links an image held as base64 data in the database with a related local file and keeps the two
 * in step. Load reads the status and timestamp metadata from the source node and compares them
 * with the file. Depending on the outcome, it stores the file in the database, rewrites the file
 * from the database, asks the user to choose via WinChangingImageConfirmation, or kills the node.
 * Stores go through SaveDbImageSource, which downsizes large files, and UpdateMetadata then
 * records the status, last-write horolog and full path in %DL pieces of the source node. A change
 * of the related file path triggers creation of a scaled copy.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;
using RalvaZo.WPF;
using RalvaZo.WPF.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.ViewModels;
using GarneNo.Views.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace GarneNo.Models.Data
{
  public class DbImage
  {
    public string FullSource { get; }
    public DbBase64Data Base64Data { get; }
    public string ScaleName { get; private set; } = "scale";

    public DbImage(DbBase64Data base64Data)
    {
      Base64Data = base64Data;
      Base64Data.RelatedFilePath.Changed += OnRelatedFilePathChanged;
    }
    /// <summary>
    /// The full source reference is parsed into base64 array indices before the data object is
    /// built.
    /// </summary>
    public DbImage(string fullSource, bool shouldAutoUpdateRelatedFile)
        :this(new DbBase64ArrayIndices(fullSource).ToDbBase64Data<DbImageArray>(shouldAutoUpdateRelatedFile))
    {
      FullSource = fullSource;
    }

    private void SaveDbImageSource(Image img)
    {
      using (var mstream = new MemoryStream())
      {
        // The image is always re-encoded as JPEG before storing.
        img.SaveToStream(mstream, ImageFormat.Jpeg, 90, 90);
        mstream.Position = 0;
        Base64Data.Source.StoreBase64Source(mstream.ToArray());
      }
    }
    private void SaveDbImageSource(FileInfo imagefi)
    {
      if (Base64Data.IsInvalid) throw MsgCode.DbImagePathInvalid.TryGetException(Base64Data.RelatedVariableName);
      // Files under 15000 bytes are stored byte for byte. Larger ones are decoded and re-encoded.
      if(imagefi.Length < 15000)
      {
        Base64Data.Source.StoreBase64Source(File.ReadAllBytes(imagefi.FullName));
      }
      else
      {
        ImageExt.OpenImage(imagefi, img =>
        {
          // Scales the image toward an area of 80*80*12 = 76800 pixels while keeping the aspect
          // ratio. A 1280x960 image gives sqrt(76800/1228800) = 0.25, so it is stored as 320x240.
          // A ratio of 1 or more stores the image at full size.
          var ratio = Math.Sqrt(80.0 * 80 * 12 / (img.Width * img.Height));
          if(ratio < 1)
          {
            using (var scaled = new Bitmap(img, (int)(img.Width * ratio), (int)(img.Height * ratio)))
              SaveDbImageSource(scaled);
          }
          else
          {
            SaveDbImageSource(img);
          }
        });
      }
    }
    public int? ScaleWidth { get; private set; }
    public int? ScaleHeight { get; private set; }
    private void CreateScaledImage()
    {
      // A scaled copy needs both sizes to be positive and an existing related file. Otherwise the
      // method returns quietly.
      if (         1 > (ScaleWidth ?? 0)) return;
      if (         1 > (ScaleHeight ?? 0)) return;
      if (string.IsNullOrEmpty(Base64Data.RelatedFilePath)) return;
      var fi = new FileInfo(Base64Data.RelatedFilePath);
      if (!fi.Exists) return;

      using (var src = Image.FromFile(fi.FullName))
      using (var dst = new Bitmap(src, (int)ScaleWidth, (int)ScaleHeight))
      {
        // The copy sits beside the file, for example photo.jpg becomes photo.jpg_scale.jpg.
        var fn = Path.Combine(fi.Directory.FullName, fi.Name + "_" + ScaleName + fi.Extension);
        dst.Save(fn);
      }
    }
    public void TryCreateScaledImage() { Ex.Try(CreateScaledImage); }
    private void OnRelatedFilePathChanged()
    {
      TryCreateScaledImage();
    }

    //Db Depending
    private DbImageMetadata GetMetadata() { return new DbImageMetadata(Base64Data.Source.FetchValue()); }
    private void Delete()
    {
      Base64Data.Source.Kill();
    }
    private void Save(FileInfo imagefi)
    {
      // The node's prior value is written back after the base64 data is stored.
      var origImageName = Base64Data.Source.FetchValue();
      SaveDbImageSource(imagefi);
      if (origImageName != null) Base64Data.Source.StoreValue(origImageName);
      UpdateMetadata(imagefi, DbImageStatus.Browse);
    }
    public void SaveIfValid(FileInfo imagefi)
    {
      if (Base64Data.IsInvalid)
      {
        // An invalid path throws only when there is no local file system. Otherwise the save is
        // silently skipped.
        if (Base64Data.NoLocalFileSystem) throw MsgCode.NoLocalFileSystem.TryGetException(MsgCode.DbImagePathInvalid.TryGetException("\"" + FullSource + "\""));
        return;
      }
      Save(imagefi);
    }
    /// <summary>
    /// Piece 1 gets the upper-case status name and piece 2 the horolog of the file's last write. A
    /// null status drops its command, so piece 1 keeps its old value. Piece 10 is cleared and then
    /// set to the full path.
    /// </summary>
    private void UpdateMetadata(FileInfo fi, DbImageStatus? st = DbImageStatus.Browse)
    {
      var hl = fi.LastWriteTime.GetHorolog();
      AApp.Current.Du.QueryDb(
          new object[] {
                    st==null ? null: Enum.GetName(typeof(DbImageStatus), st).ToUpperInvariant(),
                    hl,
          }.Select((x, i) => x == null ? null : $"S $P({Base64Data.Source},%DL,{i + 1})=\"{x}\"")
          .Where(x => !string.IsNullOrEmpty(x))
          , '\b');
      var filename = $"S $P({Base64Data.Source},%DL,10)";
      AApp.Current.Du.QueryDb(new List<string> { $"{filename}=\"\"", $"{filename}=\"{fi.FullName}\"" }, '\b');
    }
    private void Load()
    {
      // Nothing is synced without a valid path and a local file system.
      if (Base64Data.IsInvalid||Base64Data.NoLocalFileSystem) return;
      var metadata = GetMetadata();
      var imagefi = new FileInfo(Base64Data.RelatedFilePath);
      switch (metadata.Status)
      {
        // A node without a status stores an existing file.
        case DbImageStatus.None:
          if (imagefi.Exists)
          {
            Save(imagefi);
          }
          break;
        default:
          if (imagefi.Exists)
          {
            switch (metadata.Status)
            {
              case DbImageStatus.Delete:
                break;
              // The file is re-stored only when its last-write horolog differs from the one
              // recorded.
              case DbImageStatus.Browse:
                if (!imagefi.LastWriteTime.GetHorolog().ToString().Equals(metadata.HorologStr))
                  Save(imagefi);
                break;
              // For any other status, the file (limited to 300x300) and the database image are
              // shown side by side. One choice rewrites the file from the database, and the other
              // stores the file.
              default:
                {
                  var newImage = RalvaZo.WPF.Models.Data.ImageExt.GetLimitedBitmapImage(imagefi, new Size(300, 300), null, null);

                  var dbImageArray = new BitmapImage();
                  // OnLoad copies the pixels before the stream is disposed, and Freeze makes the
                  // bitmap read-only.
                  using (var mstream = new MemoryStream(new DbBase64Source(Base64Data.Source).FetchSource())) {
                    dbImageArray.BeginInit();
                    dbImageArray.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    dbImageArray.CacheOption = BitmapCacheOption.OnLoad;
                    dbImageArray.StreamSource = mstream;
                    dbImageArray.EndInit();
                    dbImageArray.Freeze();
                  }


                  var vm = new WinChangingImageConfirmation(newImage, dbImageArray);
                  vm.ShowDialog();
                  if (vm.Vm.ShouldUseNewImage)
                  {
                    Base64Data.UpdateRelatedFile();
                    UpdateMetadata(imagefi);
                  }
                  else
                  {
                    Save(imagefi);
                  }
                }
                break;
            }
          }
          else
          {
            // With the file missing, a Delete status kills the node, and any other status
            // recreates the file from the database. Browse keeps its status piece, while other
            // statuses become Browse.
            if (DbImageStatus.Delete == metadata.Status) Delete();
            else {
              Base64Data.UpdateRelatedFile();
              if (DbImageStatus.Browse == metadata.Status) UpdateMetadata(imagefi, null);
              else UpdateMetadata(imagefi);
            }

          }
          break;
      }
    }
    public void TryLoad()
    {
      // Errors are reported through the message box instead of propagating.
      Ex.Try(Load, AApp.Current.MsgBox);
    }
  }
}
