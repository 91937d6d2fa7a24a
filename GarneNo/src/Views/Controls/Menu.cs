/*
 * A menu that merges the shared Colors.xaml dictionary into its resources at construction. Once
 * loaded, it applies the configured background brush to itself and its items, but only if that
 * brush resource exists.
 */
using System.Windows;
using System.Windows.Media;

using GarneNo.Models.Config;
using GarneNo.Models.Utils;

namespace GarneNo.Views.Controls
{
    public class Menu : System.Windows.Controls.Menu
    {
        public Menu()
        {
            Loaded += OnLoaded;
            // The merge must come before Loaded, so that TryFindBgBrush can resolve the color key.
            Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new System.Uri("pack://application:,,,/GarneNo;component/Resources/Styles/Colors.xaml", System.UriKind.Absolute) });
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no brush resource the menu keeps its default look and the color update is
            // skipped.
            if (null == TryFindBgBrush()) {
                return;
            }

            this.TryUpdateColorRescrFromDb();
            Background = TryFindBgBrush();
            // The freshly resolved Background is passed on so the menu items share the menu's
            // brush.
            new MenuItemBgSetuper(Background).SetBg(Items, ItemContainerGenerator);
        }

        /// <summary>
        /// 尝试找到VM配置的菜单背景色
        /// </summary>
        /// <returns></returns>
        private Brush TryFindBgBrush() => TryFindResource(ResrcCfg.cColorNames[6]) as Brush;
    }
}
