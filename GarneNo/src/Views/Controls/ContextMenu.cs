/*
 * Context menu whose background comes from color resources merged from the app's Colors.xaml, with
 * the key chosen by IsDropDown. On load it refreshes those colors from the database, applies the
 * brush to itself and to the second and third Rectangle in its visual tree, and each time it opens
 * it passes the brush on to its item containers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using GarneNo.Models.Utils;
using GarneNo.Models.Data;

namespace GarneNo.Views.Controls {
    public class ContextMenu : System.Windows.Controls.ContextMenu {

        public ContextMenu() : base() {
            this.Loaded += OnLoaded;
            this.Opened += OnOpened;
            // Merging the dictionary here lets TryFindBgBrush resolve the color keys from this
            // menu's own resources.
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() {
                Source= new Uri("pack://application:,,,/GarneNo;component/Resources/Styles/Colors.xaml", UriKind.Absolute)
            });
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            if (TryFindBgBrush() == null) return;
            // If no brush was found the handler has already returned; the brush is looked up again
            // after the database update so that a changed color is used.
            GarneNo.Models.Utils.ColorExt.TryUpdateColorRescrFromDb(this);
            this.Background= TryFindBgBrush();
            var list= this.FindOffspringsOfType<Rectangle>();
            if (list.Count > 1)
                list[1].Fill= this.Background;
            if (list.Count > 2)
                list[2].Fill= this.Background;
        }

        public void OnOpened(object sender, RoutedEventArgs e) {
            new MenuItemBgSetuper(this.Background).SetBg(this.Items, this.ItemContainerGenerator);
        }

        private Brush TryFindBgBrush() {
            return this.TryFindResource(Models.Config.ResrcCfg.cColorNames[
                    this.IsDropDown ? 4 : 7]) as Brush;
        }

        public bool IsDropDown {
            get { return (bool)GetValue(IsDropDownProperty); }
            set { SetValue(IsDropDownProperty, value); }
        }

        public static readonly DependencyProperty IsDropDownProperty=
                DependencyProperty.Register("IsDropDown", typeof(bool), typeof(ContextMenu), 
                        new FrameworkPropertyMetadata(false));
    }
}
