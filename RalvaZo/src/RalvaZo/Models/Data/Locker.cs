namespace RalvaZo.Models.Data
{
	/// <summary>
	/// An object to lock on, with lock or LockerExt.Lock.
	/// </summary>
	public sealed class Locker
	{
	}

	public static class Lockers
	{
		/// <summary>
		/// Held around work that needs much memory at once, e.g. decoding large images, so only one
		/// such job runs at a time.
		/// </summary>
		public static readonly Locker LargeMemory = new Locker();
	}
}
