using RalvaZo.Models.Interface;
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.Data
{
	public static class MsgButtonExt
	{
		/// <summary>
		/// Each button set falls back to its most cautious answer when the dialog is dismissed
		/// without a choice.
		/// </summary>
		public static MsgResult GetDefaultResult(this MsgButton btn)
		{
			switch (btn)
			{
				case MsgButton.OK: return MsgResult.OK;
				case MsgButton.OKCancel: return MsgResult.Cancel;
				case MsgButton.YesNo: return MsgResult.No;
				case MsgButton.YesNoCancel: return MsgResult.Cancel;
				// Any unlisted button set also falls back to Cancel.
				default: return MsgResult.Cancel;
			}
		}

		public static bool IsValidResult(this MsgButton btn, MsgResult rs)
		{
			// The check tests whether the given result's bits overlap the button set's bits.
			return ((int)rs & (int)btn) != 0;
		}
	}
}
