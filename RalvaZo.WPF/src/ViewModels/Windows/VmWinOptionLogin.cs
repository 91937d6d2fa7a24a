/*
 * Login window model that adds a module selector, created with needUpdateTestedClientYear set to
 * true.
 */
using RalvaZo.WPF.ViewModels.UserControls;

namespace RalvaZo.WPF.ViewModels.Windows {
    public class VmWinOptionLogin : VmWinLogin {
        public VmUcModuleSelector VmOptions { get; } = new VmUcModuleSelector(true);
    }
}
