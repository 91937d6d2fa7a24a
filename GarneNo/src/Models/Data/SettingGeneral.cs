/*
 * Holds ten general settings as MutableValue wrappers with their defaults, and keeps IsChanged up
 * to date whenever any of them raises PropertyChanged. Apply passes the commit on to every
 * setting. A new setting must be added to the subscriptions, to the check in OnDataChanged and to
 * Apply, or it will not be tracked or committed.
 */
using RalvaZo.Models.Data;

namespace GarneNo.Models.Data
{
    public class SettingGeneral
    {
        #region Observeable Group
        public EventValue<bool> IsChanged;
        #endregion

        public MutableValue<bool> ShouldAutoHideMenu { get; } = new MutableValue<bool>(true);
        public MutableValue<bool> ShouldShowActualModuleInMenu { get; } = new MutableValue<bool>(true);
        public MutableValue<bool> ShouldHideClickFieldsInTable { get; } = new MutableValue<bool>(false);
        public MutableValue<bool> ShouldLoginWithWindowUsername { get; } = new MutableValue<bool>(false);
        public MutableValue<bool> IsWaitingNotificationDisabled { get; } = new MutableValue<bool>(false);
        public MutableValue<string> PathWordForms { get; } = new MutableValue<string>(string.Empty);
        public MutableValue<string> PathExcelForms { get; } = new MutableValue<string>(string.Empty);
        public MutableValue<string> PathImages { get; } = new MutableValue<string>(string.Empty);
        public MutableValue<bool> IsWrodViewerEnabled { get; } = new MutableValue<bool>(false);
        public MutableValue<string> PathWordViewer { get; } = new MutableValue<string>(string.Empty);

        private System.Action<bool> IsChangedHandler;

        public SettingGeneral()
        {
            // EventValue receives the private handler field by reference. OnDataChanged invokes
            // that field, so while it stays null no change is reported.
            IsChanged = new EventValue<bool>(false, ref IsChangedHandler);

            ShouldAutoHideMenu.PropertyChanged += OnDataChanged;
            ShouldShowActualModuleInMenu.PropertyChanged += OnDataChanged;
            ShouldHideClickFieldsInTable.PropertyChanged += OnDataChanged;
            ShouldLoginWithWindowUsername.PropertyChanged += OnDataChanged;
            IsWaitingNotificationDisabled.PropertyChanged += OnDataChanged;
            PathWordForms.PropertyChanged += OnDataChanged;
            PathExcelForms.PropertyChanged += OnDataChanged;
            PathImages.PropertyChanged += OnDataChanged;
            IsWrodViewerEnabled.PropertyChanged += OnDataChanged;
            PathWordViewer.PropertyChanged += OnDataChanged;
        }

        /// <summary>
        /// Ignores which setting fired and ORs every setting's IsValueChanged. IsChanged is
        /// therefore reported false only when all ten report no change, for example after one
        /// setting is edited and then edited back.
        /// </summary>
        private void OnDataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsChangedHandler?.Invoke(
                ShouldAutoHideMenu.IsValueChanged
                || ShouldShowActualModuleInMenu.IsValueChanged
                || ShouldHideClickFieldsInTable.IsValueChanged
                || ShouldLoginWithWindowUsername.IsValueChanged
                || IsWaitingNotificationDisabled.IsValueChanged
                || PathWordForms.IsValueChanged
                || PathExcelForms.IsValueChanged
                || PathImages.IsValueChanged
                || IsWrodViewerEnabled.IsValueChanged
                || PathWordViewer.IsValueChanged);
        }

        /// <summary>
        /// Calls Apply on each of the ten settings in declaration order.
        /// </summary>
        public void Apply()
        {
            ShouldAutoHideMenu.Apply();
            ShouldShowActualModuleInMenu.Apply();
            ShouldHideClickFieldsInTable.Apply();
            ShouldLoginWithWindowUsername.Apply();
            IsWaitingNotificationDisabled.Apply();
            PathWordForms.Apply();
            PathExcelForms.Apply();
            PathImages.Apply();
            IsWrodViewerEnabled.Apply();
            PathWordViewer.Apply();
        }
    }
}
