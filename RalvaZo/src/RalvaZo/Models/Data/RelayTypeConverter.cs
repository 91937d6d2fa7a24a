/*
 * Implements ITypeConverter by calling the two supplied delegates, one for string to object and
 * one for object to string.
 */
using RalvaZo.Models.Interface;
using System;

namespace RalvaZo.Models.Data
{
	public class RelayTypeConverter : ITypeConverter
	{
		private readonly Func<string, object> rConvertFromStringHandler;
		private readonly Func<object, string> rConvertToStringHandler;

		public RelayTypeConverter(Func<string, object> convertFromStringHandler, Func<object, string> convertToStringHandler)
		{
			this.rConvertFromStringHandler = convertFromStringHandler;
			this.rConvertToStringHandler = convertToStringHandler;
		}

		public object ConvertFromString(string text)
		{
			// A null handler makes either conversion return null instead of throwing.
			return rConvertFromStringHandler?.Invoke(text);
		}

		public string ConvertToString(object obj)
		{
			return rConvertToStringHandler?.Invoke(obj);
		}
	}
}
