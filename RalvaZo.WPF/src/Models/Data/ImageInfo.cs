namespace RalvaZo.WPF.Models.Data
{
    /// <summary>
    /// Sizes and format of an image: pixels, device-independent units (1/96 inch) and bits per pixel.
    /// </summary>
    public class ImageInfo
    {
        public int PixelWidth { get; }
        public int PixelHeight { get; }
        public double Width { get; }
        public double Height { get; }
        public double DpiX { get; }
        public double DpiY { get; }
        public int BitsPerPixel { get; }

        public ImageInfo(int pixelWidth, int pixelHeight, double width, double height, double dpiX, double dpiY, int bpp)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Width = width;
            Height = height;
            DpiX = dpiX;
            DpiY = dpiY;
            BitsPerPixel = bpp;
        }
    }
}
