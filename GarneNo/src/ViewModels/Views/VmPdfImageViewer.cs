/*
 * A PDF-specific image viewer that exposes two commands for replacing the stored document: pick a
 * file from disk, or scan one through a TWAIN source. A picked file is accepted only if PdfSharp
 * recognises it as a PDF. It is then copied over the related file path and the thumbnail is
 * reloaded from it. A scanned document is saved to the same path on the main thread, followed by a
 * full TryUpdate.
 */
using System;
using RalvaZo.WPF.Models.Data;
using RalvaZo.Models;
using PdfSharp.Pdf.IO;
using System.IO;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using RalvaZo.Models.Platform;
using System.Windows.Input;
using RalvaZo.WPF.Models.Platform;
using RalvaZo.Models.Data;

namespace GarneNo.ViewModels.Views
{
    public class VmPdfImageViewer : VmFileImageViewer
    {
        public ICommand CmdAddOrChangeImage { get; }
        public ICommand CmdImportFromSource { get; }
        /// <summary>
        /// Passes true so that the base keeps the related file updated automatically.
        /// </summary>
        public VmPdfImageViewer(string fullSource, Func<IntPtr> hwndGetter) : base(fullSource, true, hwndGetter)
        {
            CmdAddOrChangeImage = new RalvaZo.WPF.Models.Data.RelayCommand(TryOpenOneImageFile);
            CmdImportFromSource = new RalvaZo.WPF.Models.Data.RelayCommand(TryImportPdfFromSource);
        }

        void ChangeImage(string imageFilePath)
        {
            // The target is always the record's related path; its directory is created first so
            // that the copy does not fail on a missing folder.
            var fileinfo = new FileInfo(RelatedFilePath);
            fileinfo.Directory.Create();
            // Overwrite is true, so an existing document at that path is replaced.
            File.Copy(imageFilePath, fileinfo.FullName, true);
            TryLoadThumbnail(fileinfo.FullName);
        }
        public void TryChangeImage(string[] imageFilePaths)
        {
            Ex.Try(() =>
              {
                  var exs = new System.Collections.Generic.List<Exception>();
                  // Takes the first path that PdfReader.TestPdfFile accepts with a nonzero result;
                  // each rejected candidate's exception is collected in exs.
                  var imageFilePath = System.Linq.Enumerable.FirstOrDefault(imageFilePaths, x => Ex.Try(() =>
                   {
                       if (PdfReader.TestPdfFile(x) == 0)
                           throw MsgCode.InvalidPdfFormat.TryGetException();
                   }, exs.Add));

                  // When no candidate passed, the collected per-file exceptions are wrapped so the
                  // reason for each rejection reaches the user.
                  if (string.IsNullOrEmpty(imageFilePath))
                      throw MsgCode.NoPdfFound.TryGetException(new AggregateException(exs));
                  ChangeImage(imageFilePath);
              }, ex => App.Current.MsgBox(MsgCode.CannotAddFile.TryGetException(ex)));
        }
        public void Stop()
        {
            TryCancelLoadingThumbnail();
        }

        void TryOpenOneImageFile()
        {
            var filenames = App.Current.ShowDialogFileOpen(false,
                "Alle Dateien|*.*" +
                "|Windows Bitmap|*.bmp" +
                "|JPEG Dateien|*.jpg; *.jpeg" +
                "|GIF Dateien (unkomprimiert)|*.gif" +
                "|PCX Dateien|*.pcx" +
                "|PNG Dateien|*.png" +
                "|PICT Dateien|*.pict" +
                "|TIFF Dateien|*.tiff" +
                "|TARGA Dateien|*.tga" +
                "|Windows Metafile|*.wmf" +
                "|Windows Enhanced Metafile|*.emf" +
                "|Portierbare Graustufen Datei|*.pgm" +
                "|Portierbare Pixeltabellen Datei|*.ppm" +
                "|Photoshop Datei|*.psd" +
                "||");

            // Null means the dialog returned no selection, so nothing changes.
            if (filenames == null)
                return;

            TryChangeImage(filenames);
        }

        void TryImportPdfFromSource()
        {
            NTwainExt.ScanPdf(pdfDoc =>
            {
                // The scan callback may deliver null, for example when no document was produced;
                // that case is ignored.
                if (pdfDoc == null)
                    return;

                App.TryInvokeOnMainThread(() =>
                {
                    // The using block disposes the scanned document after it has been saved and
                    // the view refreshed.
                    using (pdfDoc)
                    {
                        new FileInfo(RelatedFilePath).Directory.Create();
                        pdfDoc.Save(RelatedFilePath);
                        // TryUpdate rather than TryLoadThumbnail, so the path notification and the
                        // update hooks also run.
                        TryUpdate();
                    }
                });
            });
        }

    }

}
