using System.Globalization;

namespace RalvaZo.Models.Items
{
	/// <summary>
	/// A desktop icon: a memo link laid out like MemoItem (Index, Memo, Name, Iimage) plus Para, X
	/// and Y. Fields names the global subscripts of the FieldIndex values.
	/// </summary>
	public class DesktopBaseItem : MemoItem
	{
		public enum FieldIndex { Memo, Name, IimageNumber, Para, X, Y }

		public static readonly string[] Fields = { "MEMO", "NAME", "IMAGE", "PARA", "X", "Y" };

		private const int cDatasCount = 7;

		public new string Memo { get => this[1]; set { DataAt(1, value); NotifyPropertyChanged(); } }
		public new string Name { get => this[2]; set { DataAt(2, value); NotifyPropertyChanged(); } }
		/// <summary>
		/// One higher than IimageNumber; "" or "0" mean no image.
		/// </summary>
		public new string Iimage { get => this[3]; set { DataAt(3, value); NotifyPropertyChanged(); NotifyPropertyChanged(nameof(IimageNumber)); } }
		public new int IimageNumber => DataAsIntAt(3) - 1;
		public string Para { get => this[4]; set { DataAt(4, value); NotifyPropertyChanged(); } }
		public double X { get => DataAsNumberAt(5) ?? 0; set { DataAt(5, value.ToString(CultureInfo.InvariantCulture)); NotifyPropertyChanged(); } }
		public double Y { get => DataAsNumberAt(6) ?? 0; set { DataAt(6, value.ToString(CultureInfo.InvariantCulture)); NotifyPropertyChanged(); } }

		public DesktopBaseItem(string[] sa, string absIndex) : base(sa, cDatasCount, absIndex) { }

		public DesktopBaseItem() : this(null, string.Empty) { }

		public DesktopBaseItem(double x, double y) : this()
		{
			X = x;
			Y = y;
		}

		public DesktopBaseItem(DesktopBaseItem di) : this(di.Pieces, di.ParentAbsIndex) { }

		/// <summary>
		/// Takes memo, name, image and para from dbi; the position only with updateXY.
		/// </summary>
		public virtual void Update(DesktopBaseItem dbi, bool updateXY = false)
		{
			Memo = dbi.Memo;
			Name = dbi.Name;
			Iimage = dbi.Iimage;
			Para = dbi.Para;
			if (!updateXY) return;
			X = dbi.X;
			Y = dbi.Y;
		}
	}
}
