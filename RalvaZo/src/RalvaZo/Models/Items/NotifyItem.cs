using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Items
{
	/// <summary>
	/// Base of bindable items: raises PropertyChanged, and drops its subscribers when disposed.
	/// </summary>
	public class NotifyItem : ADisposable, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Stores value and notifies only when it differs; returns whether it changed.
		/// </summary>
		protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			NotifyPropertyChanged(propertyName);
			return true;
		}

		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			PropertyChanged = null;
		}
	}
}
