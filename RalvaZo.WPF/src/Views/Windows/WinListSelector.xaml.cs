/*
 * Dialog that offers a list of strings and yields the chosen index. Yes is enabled only while
 * SelectedIndex is valid for ItemsSource. Setting a new source preselects its first entry, and
 * double-clicking an entry acts like pressing Yes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Data;

namespace RalvaZo.WPF.Views.Windows
{
    /// <summary>Interaction logic for WinListSelector.xaml</summary>
    public partial class WinListSelector : ToolWindow
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof( IEnumerable<string> ), typeof( WinListSelector ) );

        public IEnumerable<string> ItemsSource
        {
            get => (IEnumerable<string>)GetValue( ItemsSourceProperty );
            set => SetValue( ItemsSourceProperty, value );
        }

        /// <summary>
        /// Defaults to -1, which no list index matches, so nothing starts selected.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(WinListSelector),
                new PropertyMetadata( -1 ));

        public int SelectedIndex
        {
            get => (int)GetValue( SelectedIndexProperty );
            set => SetValue( SelectedIndexProperty, value );
        }

        public WinListSelector()
        {
            // Set before InitializeComponent so the XAML bindings resolve against the window's own
            // properties.
            DataContext = this;

            InitializeComponent();

            ButtonItemYes.Text = GetString( "_Select" );
            // One-way binding: each time SelectedIndex changes, the converter checks it against
            // ItemsSource through ToIndex and IsValidFor. Any non-int value disables the button.
            ButtonItemYes.BindingIsEnabled = new System.Windows.Data.Binding( nameof(SelectedIndex) )
            {
                Source = this,
                Mode = System.Windows.Data.BindingMode.OneWay,
                Converter = new RalvaZo.WPF.Models.Data.RelayValueConverter( ( v, t , p , c ) => v is int index1 && index1.ToIndex().IsValidFor(ItemsSource) )
            };
            ButtonItems.Add( ButtonItemYes );
            ButtonItems.Add( ButtonItemNo );
        }

        protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
        {
            base.OnPropertyChanged( e );
            if( nameof(ItemsSource).Equals( e.Property.Name ) )
            {
                // When index 0 is valid for the new source, it is preselected and the list is
                // focused so keys work at once. Otherwise the selection resets to -1.
                if( 0.ToIndex().IsValidFor(ItemsSource) )
                {
                    SelectedIndex = 0;
                    lv.Focus();
                }
                else
                    SelectedIndex = -1;
            }
        }

        protected override void OnYes( object sender, RoutedEventArgs e )
        {
            base.OnYes( sender, e );
        }

        private void lv_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            // Double-clicks on the list's background or scroll area have the ListView or its
            // ScrollViewer as original source and are ignored, so only a click on an entry
            // confirms.
            if(e.OriginalSource is System.Windows.Controls.ListView || e.OriginalSource is System.Windows.Controls.ScrollViewer )
            {
                return;
            }
            if (SelectedIndex.ToIndex().IsValidFor(ItemsSource))
            {
                ButtonItemYes.PerformClick();
            }
        }
    }
}
