/*
 * Takes a level's default button from the low eight bits of the level.
 */
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.Data
{
	public static class MsgLevelExt
	{
		public static MsgButton GetDefaultButton(this MsgLevel level)
		{
			return (MsgButton)((int)level & 0xff);
		}
	}
}
