/*
 * Stores image-list handles in stacks keyed by image size, written as a decimal string. Clear
 * drops the handles, or, when a handler is attached, pops each handle and raises
 * ImageListDestorying with it.
 */
using System;

namespace RalvaZo.Models.Manager
{
    public class ImageManager : DataManager<IntPtr>
	{
		public delegate void DestoryImageList(IntPtr hImgLst);

		public event DestoryImageList ImageListDestorying;

		private String GetId(Int32 imgWh)
		{
			return $"{imgWh}";
		}

		public void Push(Int32 imgWh, IntPtr hImgLst)
		{
			this.Push(this.GetId(imgWh), hImgLst);
		}

		public IntPtr Pop(Int32 imgWh)
		{
			return this.Pop(this.GetId(imgWh));
		}

		public new void Clear()
		{
			if (this.ImageListDestorying == null)
			{
				base.Clear();
			}
			else
            {
                foreach(var hImgLst in this.PopAll())
				{
					this.ImageListDestorying(hImgLst);
				}
			}
		}
	}
}
