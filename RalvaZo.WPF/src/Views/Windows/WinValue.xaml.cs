/*
 * Dialog that edits one named value through VmWinValue. It accepts the value only when the
 * optional ConformHandler returns true for it. With no handler, applying always goes through.
 */
using System;
using System.Windows;
using RalvaZo.WPF.ViewModels.Windows;

namespace RalvaZo.WPF.Views.Windows
{
    /// <summary>
    ///     Interaction logic for WinValue.xaml
    /// </summary>
    public partial class WinValue : ToolWindow
    {
        private readonly VmWinValue Vm;

        public Predicate<string> ConformHandler;

        public WinValue( string nameValue, string valueValue, Predicate<string> conformHandler = null )
        {
            DataContext = Vm = new VmWinValue( nameValue , valueValue );

            if( conformHandler != null )
                ConformHandler += conformHandler;

            InitializeComponent();

            ButtonItems.Add( ButtonItemYes );
            ButtonItems.Add( ButtonItemNo );

            tbValue.Focus();
        }

        protected override void OnApply( object sender , RoutedEventArgs e )
        {
            // A null handler counts as true. When several predicates are attached, only the last
            // one's result decides.
            if( ConformHandler?.Invoke( Vm.Value ) ?? true )
            {
                base.OnApply( sender , e );
            }
        }
    }
}
