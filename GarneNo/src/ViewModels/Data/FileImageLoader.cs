/*
 * Loads a preview image through a background invoke and publishes it as a bindable, frozen
 * BitmapSource. Each TryLoadImage call first cancels and clears the previous load. It then passes
 * the getter to AApp.TryInvokeOnSubMainThread, whose result callback drops the image if that
 * load's token was cancelled meanwhile. The file overload reads ordinary images directly. For PDFs
 * it renders the first page, or draws a placeholder symbol when the document opens read-only or
 * fails to open. Cancellation and disposal yield null, while other errors go to the app's message
 * box.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using RalvaZo.WPF.Models.Data;
using GarneNo.Models.Data;
using PdfSharp.Pdf.IO;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace GarneNo.ViewModels.Data
{
	public class FileImageLoader : NotifyItem
	{
		BitmapSource imageSource;
		public bool isLoading;

		public BitmapSource ImageSource
		{
			get => imageSource;
			private set
			{
				// SetProperty reports true only on an actual change, so clearing an already-null
				// image does not trigger another collection.
				if (SetProperty(ref imageSource, value))
				{
					if (value is null) GC.Collect();
				}
			}
		}

		public bool IsLoading
		{
			get => isLoading;
			private set => SetProperty(ref isLoading, value);
		}

		CancellationTokenSource loadingCts = null;

		/// <summary>
		/// Besides clearing the image, cancelling makes the pending callback of the old load see
		/// its token cancelled or disposed and leave ImageSource untouched.
		/// </summary>
		public void TryCancel()
		{
			ImageSource = null;
			loadingCts?.TryCancelThenDispose();
			loadingCts = null;
		}

		public void TryLoadImage(Func<CancellationToken, BitmapSource> bitmapSourceGetter, bool shouldAdjustDpi = false, Func<bool> preChecker = null)
		{
			Ex.Try
			(
				() =>
				{
					// Cancelling before the pre-check means a rejected pre-check still clears the
					// previous image.
					TryCancel();

					// With no preChecker the expression is null ?? false, so loading proceeds; it
					// returns only when a checker exists and yields false.
					if (!preChecker?.Invoke() ?? false) return;

					IsLoading = true;

					// Each load has its own source, captured by the result callback, so a
					// superseded callback checks the source that TryCancel cancelled, not the
					// newer one.
					var cts = new CancellationTokenSource();
					var ct = cts.Token;
					loadingCts = cts;

					AApp.TryInvokeOnSubMainThread
					(
						() =>
						{
							var imageSource = bitmapSourceGetter(ct);
							if (imageSource is object)
							{
								if (shouldAdjustDpi) imageSource = imageSource.TryAdjustDpi();
								// Freezing lets the bitmap be used from the thread that receives
								// it, since unfrozen WPF objects are bound to the thread that
								// created them.
								if (!imageSource.IsFrozen) imageSource.Freeze();
							}
							return imageSource;
						},
						(imageSource) =>
						{
							try
							{
								// Results of a cancelled or superseded load are dropped here; the
								// finally disposes this load's source in every case.
								if (cts.IsCancelledOrDisposed()) return;
								ImageSource = imageSource;
								IsLoading = false;
							}
							finally
							{
								cts.Dispose();
							}
						}
					);
				},
				AApp.Current.MsgBox
			);
		}

		public void TryLoadImage(string filePath, System.Drawing.Size imageSize, bool shouldAdjustDpi = false)
		{
			// File.Exists is the pre-check, so a missing file clears the old image without
			// starting a load.
			TryLoadImage(
				(ct) => TryGetBitmapSourceFromFile(filePath, imageSize, ct),
				shouldAdjustDpi,
				() => File.Exists(filePath));
		}

		#region ImageLoading

		BitmapSource TryGetBitmapSourceFromFile(string filePath, System.Drawing.Size imageSize, CancellationToken ct)
		{
			try
			{
				var fi = new FileInfo(filePath);

				try
				{
					ImageInfo imageInfo = null;
					// A NotSupportedException is treated like an unknown format: imageInfo stays
					// null and PDF detection follows.
					try { imageInfo = fi.GetImageInfo(ct); } catch (NotSupportedException) { }

					if (imageInfo is object)
						return fi.GetLimitedBitmapImage(imageSize, ct);

					// TestPdfFile returns a positive value for a PDF; any other file reaches the
					// throw below, which the outer catch reports and turns into null.
					if (PdfReader.TestPdfFile(fi.FullName) > 0)
					{
						BitmapSource imageSource = null;

						// The work runs under Lockers.LargeMemory with the token and 100 as
						// further arguments; imageSource is assigned inside the lambda and read
						// after Lock returns.
						Lockers.LargeMemory.Lock(
							() =>
							{
								if(IsPasswordProtectetd(fi.FullName))
								{									
									// The 2000 by 2000 canvas gets a black disc, a white ellipse
									// inset within it and a black horizontal bar across the
									// middle.
									using (var bmp = new Bitmap(2000,2000))
									{
										using (var g = Graphics.FromImage(bmp))
										{
											// Draw a LockSymbol
											g.FillEllipse(Brushes.Black, 0, 0, 2000, 2000);
											g.FillEllipse(Brushes.White, 200, 250, 1600, 1500);
											g.FillRectangle(Brushes.Black, 0, 900, 1800, 300);
											imageSource = bmp.GetBitmapSource();											
											return;
										}
									}
								}
								// Import mode allows copying the first page into a new one-page
								// document; a null result is replaced by an empty document, which
								// the PageCount check then skips.
								using (var pdfDoc = PdfReader.Open(fi.FullName, PdfDocumentOpenMode.Import) ?? new PdfSharp.Pdf.PdfDocument())
								{
									if (0 < pdfDoc.PageCount)
									{
										using (var msPdf = new MemoryStream())
										{
											// The one-page document is saved into msPdf through a
											// RelayStream carrying the token, and its bytes are
											// then rendered as page 0.
											using (var rsPdf = new RelayStream(msPdf, ct))
											using (var pdfDoc2 = new PdfSharp.Pdf.PdfDocument())
											{
												pdfDoc2.AddPage(pdfDoc.Pages[0]);
												pdfDoc2.Save(rsPdf);
											}

											using (var bmp = msPdf.ToArray().GetPdfPageImageAt(0))
												imageSource = bmp.GetBitmapSource();
										}
									}
								}
							},
							ct,
							100);
						return imageSource;
					}

					throw MsgCode.FileTypeNotSupported.TryGetException(MsgCode.UnableToLoadFileTheFormatIsProbablyNotSupported.GetMessage(fi.FullName, "Image"));
				}
				catch (ObjectDisposedException) { return null; }
				catch (OperationCanceledException) { return null; }
			}
			catch (Exception e)
			{
				AApp.Current.MsgBox(e);
				return null;
			}
		}

		private bool IsPasswordProtectetd(string path)
		{
			bool needPW = true;
			try
			{
				// A read-only result and any exception while opening both count as protected, so
				// an unreadable PDF gets the drawn symbol instead of a render attempt.
				needPW = PdfReader.Open(path).IsReadOnly;
			}
			catch
			{
				needPW = true;
			}

			return needPW;
		}

		#endregion		
	}
}
