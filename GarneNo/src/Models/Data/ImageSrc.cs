/*
 * Models the images of an image set as bindable list items, and reads and writes the set file
 * through the generic PNG bin-data parser and builder. Each ImageSrc keeps its position from the
 * file (OrgIndex) next to its current Index, and IndexStatus turns the two into a marker for added
 * or moved entries. Descriptions live in a list that can be shared and is looked up by current
 * Index. The builder stores every image as a PNG of at most 48×48 pixels.
 */
using RalvaZo.Models.Items;
using RalvaZo.Models.Utils;
using GarneNo.Models.Utils;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneNo.Models.Data
{
    using BinDataPngParser = RalvaZo.Models.Data.BinDataPngParser<ImageSrc>;
    using BinDataPngBuilder = RalvaZo.Models.Data.BinDataPngBuilder<ImageSrc>;

    public class ImageSrc : NotifyItem
    {
        private int index;
        /// <summary>
        /// Looked up by Index, not by OrgIndex. While null, Description reads as empty and writes
        /// are dropped.
        /// </summary>
        public List<ImageDescription> ImageDescriptions;

        public int Index
        {
            get => index;
            // Also raises change events for IndexName, IndexStatus and Description, because all
            // three are computed from the index.
            set
            {
                index = value;
                NotifyPropertyChanged(nameof(Index));
                NotifyPropertyChanged(nameof(IndexName));
                NotifyPropertyChanged(nameof(IndexStatus));
                NotifyPropertyChanged(nameof(Description));
            }
        }
        public string IndexName => $"{Index + 1}";
        public string IndexStatus
        {
            get
            {
                // OrgIndex -2 marks an item built without an original position: Index 2 shows
                // "+3". A moved item with OrgIndex 0 and Index 2 shows "1=>3". An unmoved item
                // shows nothing.
                if (OrgIndex == -2) return $"+{Index + 1}";
                if (OrgIndex != index) return $"{OrgIndex + 1}=>{Index + 1}";
                return string.Empty;
            }
        }
        public string Description
        {
            get
            {
                if (ImageDescriptions == null) return string.Empty;
                if (Index < ImageDescriptions.Count) return ImageDescriptions[Index].Name;
                // When Index lies past the list, the item's Name is written through the setter,
                // which grows the list, and the getter then reads it back. With Count 2 and Index
                // 4, entries 2, 3 and 4 are added and entry 4 gets Name.
                Description = Name;
                return Description;
            }
            set
            {
                if (ImageDescriptions == null) return;
                if (Index < ImageDescriptions.Count) ImageDescriptions[Index].Name = value;
                else
                {
                    // Pads the list with empty-named entries, each built with the count at the
                    // time of adding, until Index is a valid position.
                    while (Index >= ImageDescriptions.Count)
                        ImageDescriptions.Add(new ImageDescription(ImageDescriptions.Count, string.Empty));
                    ImageDescriptions[Index].Name = value;
                }
            }
        }
        public string Name { get; set; }
        public ImageSource ImgSrc { get; private set; }
        /// <summary>
        /// -2 unless the (orgIndex, imgSrc) constructor sets it. The parser passes each image's
        /// index in the file here.
        /// </summary>
        public readonly int OrgIndex = -2;

        public ImageSrc() { }

        public ImageSrc(ImageSource imgSrc)
        {
            ImgSrc = imgSrc;
        }

        public ImageSrc(int orgIndex, ImageSource imgSrc)
        {
            ImgSrc = imgSrc;
            OrgIndex = orgIndex;
        }
    }

    public class ImageSrcParser : BinDataPngParser
    {
        private readonly string rImageSetFilePath;
        private readonly ImageUtil rImageUtil = new ImageUtil();

        public ImageSrcParser(string imageSetFilePath)
        {
            rImageSetFilePath = imageSetFilePath;
        }

        /// <summary>
        /// FileShare.Read lets others read the set file while it is parsed, but not write to it.
        /// </summary>
        protected override Stream OpenStream()
        {
            return File.Open(rImageSetFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        protected override ImageSrc Parse(int index, string name, MemoryStream ms)
        {
            // Each entry's PNG stream is decoded by ImageUtil. The entry's index in the file
            // becomes OrgIndex, so freshly parsed items show no IndexStatus.
            return new ImageSrc(index, rImageUtil.BitmapFrameFromStream(ms)) { Name = name };
        }

        public BitmapFrame GetAt(int index)
        {
            // Hides the base GetAt. Gives null when the stored image is not a BitmapFrame.
            return base.GetAt(index).ImgSrc as BitmapFrame;
        }
    }

    public class ImageSrcBuilder : BinDataPngBuilder
    {
        public const string cNordazaImageBinDataExt = "iset";
        public static readonly string cImageBinDataName = "Nordaza Iconset (*.iset)";
        /// <summary>
        /// File-dialog filter in the "description|pattern" form, built from the name and the
        /// extension constant.
        /// </summary>
        public static readonly string cImageBinDataFilter = $"{cImageBinDataName}|*.{cNordazaImageBinDataExt}";
        public const int cImageWh = 48;

        protected override string FilePath { get; }
        private readonly ImageUtil rImageUtil = new ImageUtil();

        public ImageSrcBuilder(string imageSetFilePath)
        {
            FilePath = imageSetFilePath;
        }

        protected override string GetName(ImageSrc t) => t.Name;

        /// <summary>
        /// Returns null when the image cannot be turned into a Bitmap. An image larger than 48 in
        /// either dimension is stretched to exactly 48×48 without keeping its aspect ratio, so
        /// 64×32 becomes 48×48. Smaller images are stored at their own size. Both bitmaps are
        /// disposed after PNG encoding.
        /// </summary>
        protected override byte[] GetBuffer(ImageSrc t)
        {
            var bmpSrc = rImageUtil.BitmapFromImageSource(t.ImgSrc);
            if (bmpSrc == null) return null;
            using (bmpSrc)
            {
                if (bmpSrc.Width > cImageWh || bmpSrc.Height > cImageWh)
                    using (var bmpIcon = new Bitmap(bmpSrc, cImageWh, cImageWh))
                        return bmpIcon.GetBytes(ImageFormat.Png);
                else
                    return bmpSrc.GetBytes(ImageFormat.Png);
            }
        }
    }
}
