/*
 * Holds desktop display settings in public setters that back the read-only overrides of
 * DesktopInfo. Values are either set one by one or copied all at once from another DesktopInfo
 * through Update.
 */
using System;

namespace RalvaZo.Models.Data
{
    public class DesktopInfoImpl : DesktopInfo
    {
        protected bool shouldSaveUserClient { get; set; }
        public int bgColor { private get; set; }
        public int textColor { private get; set; }
        public int textSize { private get; set; }
        public String textFont { private get; set; }
        public String image { private get; set; }
        public int imageType { private get; set; }

        public override bool ShouldSaveUserClient { get { return shouldSaveUserClient; } }
        public override int BgColor { get { return bgColor; } }
        public override int TextColor { get { return textColor; } }
        public override int TextSize { get { return textSize; } }
        public override String TextFont { get { return textFont; } }
        public override String Image { get { return image; } }
        public override int ImageType { get { return imageType; } }

        /// <summary>
        /// Only the flag is set here, and the other fields keep their defaults until they are
        /// assigned.
        /// </summary>
        public DesktopInfoImpl(bool shouldSaveUserClient)
        {
            this.shouldSaveUserClient = shouldSaveUserClient;
        }

        /// <summary>
        /// A null source leaves every field at its default: false, 0 or null.
        /// </summary>
        public DesktopInfoImpl(DesktopInfo di)
        {
            Update(di);
        }

        /// <summary>
        /// Returns without change on null, and subclasses may override it to copy more fields.
        /// </summary>
        public virtual void Update(DesktopInfo di)
        {
            if (di == null)
            {
                return;
            }
            shouldSaveUserClient = di.ShouldSaveUserClient;
            bgColor = di.BgColor;
            textColor = di.TextColor;
            textSize = di.TextSize;
            textFont = di.TextFont;
            image = di.Image;
            imageType = di.ImageType;
        }
    }
}
