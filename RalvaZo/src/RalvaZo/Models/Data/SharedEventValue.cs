using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// A value anyone may set; Changed is raised only when the value really changes.
	/// </summary>
	public class SharedEventValue<T> : ADisposable
	{
		private readonly object rLocker = new object();
		private T value;

		public event Action Changed;

		public T Value
		{
			get => value;
			set
			{
				lock (rLocker)
				{
					if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
					this.value = value;
				}
				Changed?.Invoke();
			}
		}

		public SharedEventValue() { }

		public SharedEventValue(T value) => this.value = value;

		public static implicit operator T(SharedEventValue<T> sev) => sev.Value;

		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			Changed = null;
		}
	}
}
