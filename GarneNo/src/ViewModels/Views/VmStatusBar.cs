/*
 * Backs the status bar view with bindable state: text routed by display mode, progress values, a
 * client status icon, lock-key indicators, a message counter and a module-specific location
 * string. Most values are computed on read and refreshed by PropertyChanged raised from event
 * subscriptions made in the constructor. The constructor therefore needs App.Current and its
 * MainFrame to exist. The lock indicators change only when a caller invokes UpdateKeyState.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Items;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using System;
using System.Windows;
using System.Windows.Media;

namespace GarneNo.ViewModels.Views
{
	public class VmStatusBar : NotifyItem
	{
		#region Statusbar Text

		/// <summary>
		/// Write-only: the text goes to the PropertyValue matching the current Mode, so a later
		/// Mode change does not move it.
		/// </summary>
		public string Text
		{
			set
			{
				switch (Mode)
				{
					case StatusBarMode.Normal:
						// Normal mode ignores null or empty text and keeps the previous message,
						// while Progress mode accepts any value, including null.
						if (!string.IsNullOrEmpty(value))
							NormalText.Value = value;
						break;
					case StatusBarMode.Progress:
						ProgressText.Value = value;
						break;
					case StatusBarMode.Simple:
						// Simple mode flattens the text to one line; "Copy\r\nA&B" becomes "Copy
						// AB" with two spaces, and null stays null.
						SimpleText.Value = value?.Replace("\n", " ").Replace("\r", " ").Replace("&", "");
						break;
				}
			}
		}

		#endregion

		public ImageSource ClientStatusIcon
		{
			get;
			private set;
		}

		public IntPtr ClientStatusIconHandle
		{
			set
			{
				// The auto property raises no notification of its own, so the setter raises it
				// after converting the handle.
				ClientStatusIcon = new Models.Utils.ImageUtil().ImageSourceFromHandle(value);
				NotifyPropertyChanged(nameof(ClientStatusIcon));
			}
		}

		#region TAF + Location

		/// <summary>
		/// object.Equals gives false rather than throwing when Uci is null.
		/// </summary>
		public bool IsModuleTaf => object.Equals(App.Current.DbUsage.Module.Value.Uci, "TAF");

		public string TafLocation
		{
			// Empty unless the module is TAF and the user is online; otherwise the label is
			// prefixed to whatever the DbUsage query returns.
			get =>
				IsModuleTaf && Models.Platform.App.Current.IsUserOnline.Value ?
					"Standort: " + App.Current.DbUsage.Execute("W:($T(AFTER^LOGIN)'=\"\")&(($D(%SO)=1)!($D(%SO)=11)) %SO,\" - \",$P($G(^ESO(%MI,%SO)),%DL,2)") :
					string.Empty;
		}

		#endregion

		#region NumLock + CapsLock

		Mfc Mfc { get; } = new Mfc();
		SharedEventValue<bool> isCapsLockOn { get; }
		SharedEventValue<bool> isNumLockOn { get; }

		public string CapsLock => isCapsLockOn.Value ? "UF" : string.Empty;
		public string NumLock => isNumLockOn.Value ? "NUM" : string.Empty;

		#endregion

		#region main progress bar

		double progressMaximum;
		double progressValue;

		public double ProgressMaximum
		{
			get => progressMaximum;
			set => SetProperty(ref progressMaximum, value);
		}

		public double ProgressValue
		{
			get => progressValue;
			set => SetProperty(ref progressValue, value);
		}

		#endregion

		#region Display Mode

		StatusBarMode mode = StatusBarMode.Normal;

		public StatusBarMode Mode
		{
			get => mode;
			set
			{
				// The three mode flags derive from Mode, so they are re-announced only when Mode
				// actually changes.
				if (SetProperty(ref mode, value))
				{
					NotifyPropertyChanged(nameof(IsNormalMode));
					NotifyPropertyChanged(nameof(IsProgressMode));
					NotifyPropertyChanged(nameof(IsSimpleMode));
				}
			}
		}

		public bool IsNormalMode
		{
			get => Mode == StatusBarMode.Normal;
		}

		public bool IsProgressMode
		{
			get => Mode == StatusBarMode.Progress;
		}

		public bool IsSimpleMode
		{
			get => Mode == StatusBarMode.Simple;
		}

		#endregion

		#region Messages

		/// <summary>
		/// Falls back to 0 when MainFrame or its counter is null, which makes HasMessages false.
		/// </summary>
		public int MessagesCount => Models.Platform.App.Current.MainFrame?.MessagesCount?.Value ?? 0;
		public bool HasMessages => MessagesCount > 0;
		/// <summary>
		/// A fixed image index; UpdateMsgIconState re-raises it so bindings query the icon again.
		/// </summary>
		public IntIndex ImgIdxMsg => (IntIndex)51;

		public void UpdateMsgIconState() => NotifyPropertyChanged(nameof(ImgIdxMsg));

		#endregion

		public PropertyValue<string> NormalText { get; } = new PropertyValue<string>();
		public PropertyValue<string> ProgressText { get; } = new PropertyValue<string>();
		public PropertyValue<string> SimpleText { get; } = new PropertyValue<string>();
		public PropertyValue<string> ClientStatusText { get; } = new PropertyValue<string>();

		public VmStatusBar()
		{
			isCapsLockOn = new SharedEventValue<bool>(false);
			isCapsLockOn.Changed += () => NotifyPropertyChanged(nameof(CapsLock));
			isNumLockOn = new SharedEventValue<bool>(false);
			isNumLockOn.Changed += () => NotifyPropertyChanged(nameof(NumLock));

			Models.Platform.App.Current.MainFrame.MessagesCount.Changed += () =>
			{
				NotifyPropertyChanged(nameof(HasMessages));
				NotifyPropertyChanged(nameof(MessagesCount));
			};

			// On every login change the "AFTER^LOGIN" hook runs if it exists, and only then are
			// the TAF flag and location re-announced.
			Models.Platform.App.Current.LoginStateChanged += () =>
			{
				App.Current.DbUsage.DoIfExists("AFTER^LOGIN");
				NotifyPropertyChanged(nameof(IsModuleTaf));
				NotifyPropertyChanged(nameof(TafLocation));
			};
		}

		/// <summary>
		/// Polls both lock keys and stores the results; the indicator strings update through the
		/// Changed handlers wired in the constructor.
		/// </summary>
		public void UpdateKeyState()
		{
			isCapsLockOn.Value = Mfc.IsKeyLocked(System.Windows.Forms.Keys.Capital);
			isNumLockOn.Value = Mfc.IsKeyLocked(System.Windows.Forms.Keys.NumLock);
		}
	}
}
