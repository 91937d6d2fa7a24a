using RalvaZo.Models.Interface;

namespace RalvaZo.Models.Data
{
	public class ObjValue : IValue
	{
		//used for binding, known issue: binding doesn't work if the value is null
		public static readonly object Unset;
		/// <summary>
		/// A private object instance distinct from any real value, including null, so "not loaded"
		/// can differ from "loaded as null".
		/// </summary>
		static ObjValue()
			=> Unset = new object();

		public object Value { get; }

		public ObjValue(object value)
		{
			Value = value;
		}
	}
}
