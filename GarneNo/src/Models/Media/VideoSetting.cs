/*
 * Holds a camera's video settings as named tabs of name/value items and passes edits to a
 * caller-supplied updater in batches. When a tab is added, VideoSetting subscribes to the tab's
 * item list and to each item's PropertyChanged, so an edit anywhere puts that item's name into a
 * shared, locked list. A DelayTask, run after each queued name, then passes the distinct queued
 * names to the updater in one call. SaveCfg flattens every setting into one delimited string that
 * is stored encrypted in the current user's registry. LoadCfg splits that string back into
 * name/value pairs, each value as text.
 */
using RalvaZo.Models;
using RalvaZo.Models.Cryptor;
using RalvaZo.Models.Data;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Items;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using uEye.Types;

namespace GarneNo.Models.Media
{
	public class VideoSetting : ObservableCollection<VideoSettingTab>
	{
		/// <summary>
		/// InfoDlmt separates saved pairs and NameValueDlmt separates a name from its value, so
		/// names and values must not contain either character.
		/// </summary>
		const char InfoDlmt = '\u001B';
		const char NameValueDlmt = '\u007F';

		public string Name
		{
			get;
		}
		public IEnumerable<INameValue> Settings => this.SelectMany(x => x);
		/// <summary>
		/// Null when no updater was given; OnSettingChanged then queues nothing.
		/// </summary>
		readonly DelayTask UpdatingSettingTask;
		/// <summary>
		/// Shared by the event handlers and the delayed task, so every access takes a lock on it;
		/// it may hold duplicates, which the task removes.
		/// </summary>
		readonly List<string> UpdatingSettingNames = new List<string>();

		public VideoSetting(string name, Action<string[]> settingUpdater)
		{
			Name = name;
			if (settingUpdater != null)
			{
				// Takes and clears the queue under the lock, then calls the updater outside it;
				// edits to Gain, Gain, Exposure give one call with {Gain, Exposure}. A run that
				// finds the queue already drained does nothing.
				UpdatingSettingTask = new DelayTask(() =>
				{
					string[] settingsToUpdate = null;
					lock (UpdatingSettingNames)
					{
						settingsToUpdate = UpdatingSettingNames.Distinct().ToArray();
						UpdatingSettingNames.Clear();
					}
					if (settingsToUpdate.IsNullOrEmpty()) return;
					settingUpdater(settingsToUpdate);
				}, 100);
			}
		}

		public INameValue GetSetting(string name) => Settings.FirstOrDefault(x => Equals(x.Name, name));

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnCollectionChanged(e);
			// A Reset carries no OldItems, so the collection itself is walked instead; unhooking
			// both tab and items stops removed tabs from queuing updates.
			foreach (var oldTab in (e.Action == NotifyCollectionChangedAction.Reset ? this : e.OldItems).WhereCast<VideoSettingTab>())
			{
				foreach (var item in oldTab.WhereCast<INotifyPropertyChanged>()) item.PropertyChanged -= OnSettingChanged;
				oldTab.CollectionChanged -= tab_CollectionChanged;
			}
			// The tab hook wires up items added later, and each item already present gets its own
			// hook.
			foreach (var newTab in e.NewItems.WhereCast<VideoSettingTab>())
			{
				newTab.CollectionChanged += tab_CollectionChanged;
				foreach (var item in newTab.WhereCast<INotifyPropertyChanged>()) item.PropertyChanged += OnSettingChanged;
			}
		}

		void tab_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// On Reset the tab itself is walked, because the event lists no old items.
			foreach (var oldItem in (e.Action == NotifyCollectionChangedAction.Reset ? sender as IList : e.OldItems).WhereCast<INotifyPropertyChanged>())
			{
				oldItem.PropertyChanged -= OnSettingChanged;
			}
			foreach (var newItem in e.NewItems.WhereCast<INotifyPropertyChanged>())
			{
				newItem.PropertyChanged += OnSettingChanged;
			}
		}

		void OnSettingChanged(object sender, PropertyChangedEventArgs e)
		{
			Ex.Try(() =>
			{
				if (UpdatingSettingTask is null) return;
				// Toggling a slider's IsEnabled is not a value change, so it is not forwarded.
				if (Equals(nameof(SliderVideoSetting.IsEnabled), e.PropertyName)) return;
				// Only senders exposing a Name can be queued; others are ignored.
				if (sender is IName name)
				{
					lock (UpdatingSettingNames)
					{
						UpdatingSettingNames.Add(name.Name);
					}
					UpdatingSettingTask.Run();
				}
			});
		}

		public void SaveCfg()
		{
			// Gain 5 and Auto true are saved as "Gain", NameValueDlmt, "5", InfoDlmt, "Auto",
			// NameValueDlmt, "True"; a null value becomes empty text.
			new CamaraCfg(Name).Set(string.Join(InfoDlmt.ToString(), Settings.Select(x => $"{x.Name}{NameValueDlmt}{x.Value}")));
		}

		/// <summary>
		/// A missing key gives an empty string, which splits into one empty part and so into no
		/// pairs; each other part yields its first two pieces as name and value.
		/// </summary>
		public static IEnumerable<INameValue> LoadCfg(string name) => new CamaraCfg(name).Get().Split(InfoDlmt).Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Split(NameValueDlmt)).Select(x => new OneWayKeyValue<string, string>(x[0], x[1]));

		/// <summary>
		/// Reads and writes one encrypted Config value under a per-camera key in the current user's
		/// registry.
		/// </summary>
		class CamaraCfg
		{
			public const string cCompanyName = @"NORDAZA-Software GmbH";
			const string rPrivateCodeNordaza = "CONFIG_ENCRYPTION_KEY_PLACEHOLDER";
			public static readonly string
				cNordazaRegKey = $@"Software\{cCompanyName}\NORDAZA"
				;
			readonly string rRegKey;
			/// <summary>
			/// The camera name is joined onto the Client\Camera path through
			/// PrependIfNotNullOrEmpty.
			/// </summary>
			public CamaraCfg(string name) => rRegKey = $@"{cNordazaRegKey}\Client\Camera{name.PrependIfNotNullOrEmpty("\\")}";
			/// <summary>
			/// Returns an empty string when the key does not exist, so a camera never saved loads
			/// no settings.
			/// </summary>
			public string Get() => Ex.Try(() => Registry.CurrentUser.OpenSubKey(rRegKey, true) is RegistryKey rk ? NordazaCryptor.Decrypt(rk.GetValue("Config") as string, rPrivateCodeNordaza) : string.Empty, null, null);
			public void Set(string value) => Ex.Try(() =>
			{
				// Creates the key on the first save, so Set also works for a new camera.
				var rk = Registry.CurrentUser.OpenSubKey(rRegKey, true) ?? Registry.CurrentUser.CreateSubKey(rRegKey, true);
				rk.SetValue("Config", NordazaCryptor.Encrypt(value, rPrivateCodeNordaza));
				rk.Close();
			});
		}
	}

	public class SliderVideoSetting : NotifyItem, INameValue
	{
		double value;
		public string Name { get; }
		public double Minimum { get; }
		public double Maximum { get; }
		public double Increment { get; }
		public double Value
		{
			get => value;
			set => SetProperty(ref this.value, value);
		}
		/// <summary>
		/// The INameValue view boxes the double, which SaveCfg turns into text.
		/// </summary>
		object IValue.Value => value;

		DoubleCollection ticks;
		/// <summary>
		/// Minimum 0, Maximum 1 and Increment 0.25 give ticks 0, 0.25, 0.5, 0.75 and 1.
		/// </summary>
		DoubleCollection GetTicks() => Ex.Try(() =>
		{
			DoubleCollection ticks = new DoubleCollection();
			for (double i = Minimum; i <= Maximum; i += Increment)
			{
				ticks.Add(i);
			}
			return ticks;
		}, null, null);
		/// <summary>
		/// Computed on first read and then cached; the bounds and step are read-only, so the cache
		/// stays valid.
		/// </summary>
		public DoubleCollection Ticks => ticks ?? (ticks = GetTicks());

		public bool IsEnabled
		{
			get => isEnabled;
			set => SetProperty(ref isEnabled, value);
		}
		bool isEnabled = true;

		public SliderVideoSetting(string name, double value, double minimum, double maximum, double increment)
		{
			this.Name = name;
			this.value = value;
			Minimum = minimum;
			Maximum = maximum;
			Increment = increment;
		}
		/// <summary>
		/// The int overload widens the value and the range bounds to double.
		/// </summary>
		public SliderVideoSetting(string name, int value, uEye.Types.Range<int> range) : this(name, value, range.Minimum, range.Maximum, range.Increment) { }
		public SliderVideoSetting(string name, double value, uEye.Types.Range<double> range) : this(name, value, range.Minimum, range.Maximum, range.Increment) { }
	}

	public class ComboBoxVideoSetting : NotifyItem, INameValue
	{
		object selectedItem;
		public string Name { get; }
		public IEnumerable ItemsSource { get; }
		public object SelectedItem
		{
			get => selectedItem;
			set => SetProperty(ref selectedItem, value);
		}
		/// <summary>
		/// Reports the selected item itself, so SaveCfg stores that item's ToString text.
		/// </summary>
		public object Value => selectedItem;
		public ComboBoxVideoSetting(string name, IEnumerable itemsSource, object selectedItem)
		{
			this.Name = name;
			ItemsSource = itemsSource;
			this.selectedItem = selectedItem;
		}
	}

	public class CheckBoxVideoSetting : NotifyItem, INameValue
	{
		bool isChecked;
		public string Name { get; }
		public bool IsChecked
		{
			get => isChecked;
			set => SetProperty(ref isChecked, value);
		}
		public object Value => isChecked;
		public CheckBoxVideoSetting(string name, bool isChecked)
		{
			this.Name = name;
			this.isChecked = isChecked;
		}
	}

	/// <summary>
	/// A named group of settings; VideoSetting flattens all tabs into one sequence through
	/// Settings.
	/// </summary>
	public class VideoSettingTab : ObservableCollection<INameValue>
	{
		public string Name { get; }
		public VideoSettingTab(string name) => this.Name = name;
	}
}
