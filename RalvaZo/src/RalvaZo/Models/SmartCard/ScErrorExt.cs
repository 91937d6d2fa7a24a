/*
 * Turns ScError codes into exceptions: the zero value counts as success, while any other code
 * first runs the optional action and then throws EnumException<ScError>.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.SmartCard
{
	public static class ScErrorExt
	{
		public static void Throw(this ScError errorCode, Action task = null)
		{
			if (default(ScError) == errorCode)
			{
				return;
			}

			if (null != task)
			{
				task();	
			}
			
			throw new EnumException<ScError>(errorCode);
		}

		/// <summary>
		/// Casts without checking that the value is a defined ScError member.
		/// </summary>
		public static ScError ToScError(this int errorCode)
		{
			return (ScError)errorCode;
		}
	}
}
