/*
 * Extends VmWinValue with a second pair: NameKey, a fixed label, and Key, an editable value, both
 * set from the constructor arguments.
 */
namespace RalvaZo.WPF.ViewModels.Windows {
    public class VmWinKeyValue : VmWinValue {
        public string NameKey { get; }
        public string Key { get; set; }
        /// <summary>
        /// The first and third arguments fill this class; the second and fourth go to VmWinValue.
        /// </summary>
        public VmWinKeyValue(string nk, string nv, string vk, string vv) : base(nv, vv) {
            NameKey = nk;
            Key = vk;
        }
    }
}
