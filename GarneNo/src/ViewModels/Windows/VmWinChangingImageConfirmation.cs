/*
 * View model for a dialog that asks whether to keep an old image or use a new one, showing both
 * next to a system warning icon. The two choice flags are kept opposite: the new image starts
 * selected, and setting either flag sets the other to its negation.
 */
using RalvaZo.Models.Items;
using GarneNo.Models.Data;
using System.Drawing;
using System.Windows.Media;

namespace GarneNo.ViewModels.Windows
{
    public class VmWinChangingImageConfirmation : NotifyItem
    {
        private bool shouldUseNewImage = true;
        private bool shouldUseOldImage;

        public ImageSource WarningImageSource { get; }
        public ImageSource OldImageSource { get; }
        public ImageSource NewImageSource { get; }

        public bool ShouldUseOldImage
        {
            get => shouldUseOldImage;
            set
            {
                // Setting the other flag calls back into this setter with the matching value,
                // where SetProperty sees no change, so the exchange stops after one round.
                if (SetProperty(ref shouldUseOldImage, value))
                {
                    ShouldUseNewImage = !shouldUseOldImage;
                }
            }
        }

        public bool ShouldUseNewImage
        {
            get => shouldUseNewImage;
            set
            {
                if (SetProperty(ref shouldUseNewImage, value))
                {
                    ShouldUseOldImage = !shouldUseNewImage;
                }
            }
        }

        public VmWinChangingImageConfirmation(ImageSource oldImageSource, ImageSource newImageSource)
        {
            // The warning image is the standard Windows exclamation icon, converted by
            // GetImageSource.
            WarningImageSource = SystemIcons.Exclamation.GetImageSource();
            OldImageSource = oldImageSource;
            NewImageSource = newImageSource;
        }
    }
}
