/*
 * Pairs an image category with a numeric index as an immutable value whose two fields are set once
 * in the constructor.
 */
using System;

namespace RalvaZo.Models.Data
{
    public enum ImageType
    {
        Dialog,
        Main,
        ListField,
    }

    public sealed class ImageIndex
    {
        public readonly ImageType Type;
        public readonly int Index;

        public ImageIndex(ImageType type, int index)
        {
            this.Type = type;
            this.Index = index;
        }
    }
}
