/*
 * Holds a fixed label, NameValue, and an editable Value for a window that asks for a single value.
 */
namespace RalvaZo.WPF.ViewModels.Windows {
    public class VmWinValue : VmNotifyItem {
        public string NameValue { get; }
        public string Value { get; set; }
        public VmWinValue(string nv, string vv) {
            NameValue = nv;
            Value = vv;
        }
    }
}
