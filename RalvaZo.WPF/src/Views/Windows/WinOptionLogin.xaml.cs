/*
 * Login dialog around VmWinOptionLogin. On load it registers the view model with AppClient and
 * fills the name and password fields. When a parameter is needed, it takes the saved one or asks
 * right away whether to create one. A parameter change posts a refresh of user and password, then
 * changes the client's parameter. Yes is enabled only while IsAuthenticated holds, and Return
 * moves focus to the first empty field.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Data;
using RalvaZo.WPF.Models.Interface;
using RalvaZo.WPF.Models.Platform;
using RalvaZo.WPF.ViewModels.Windows;

namespace RalvaZo.WPF.Views.Windows
{
    /// <summary>Interaction logic for WinOptionLogin.xaml</summary>
    public partial class WinOptionLogin : ToolWindow
    {
        public VmWinOptionLogin Vm;

        protected override string SubTitle => "Login";

        public WinOptionLogin()
        {
            DataContext = Vm = new VmWinOptionLogin();
            InitializeComponent();

            // The path is only the name IsAuthenticated, resolved on this window's
            // VmWinOptionLogin instance. FallbackValue keeps Yes disabled until it resolves.
            ButtonItemYes.BindingIsEnabled = new System.Windows.Data.Binding( nameof(VmWinLogin.IsAuthenticated) ) { Source = Vm, FallbackValue = false };

            ButtonItems.Add( ButtonItemYes );
            ButtonItems.Add( ButtonItemNo );

            // The second delegate pairs the AddDuHandler made here with RemDuHandler.
            this.AddLoadHandlers( () =>
            {
                AppClient.Current.AddDuHandler( Vm );

                UpdateData12();

                if( !Vm.NeedParameter )
                    return;

                // A null from a missing data set or selection counts as empty in the check below
                // and leads to the question.
                Vm.Parameter.Value = new VmWinCfgParam().CfgDataSet?.SelectedParameter;
                if( !string.IsNullOrEmpty( Vm.Parameter.Value ) )
                    return;

                // Asked directly within the load handler rather than posted to the dispatcher.
                if( !AApp.Current.QuestionBox2( "Keine Parameterkonfiguration gefunden.\nMöchten Sie jetzt eine erstellen?" ) )
                    return;

                ChangeCfgParam();
            } , () => AppClient.Current.RemDuHandler( Vm ) );

            Vm.Parameter.Changed += () =>
                Ex.TryTask( () =>
                {
                    // The refresh is posted at Background priority and reads Parameters when it
                    // runs, not when it is queued.
                    Dispatcher.BeginInvoke( new Action( () =>
                        UpdateData12( AppClient.Current.Data.Parameters.szUser , AppClient.Current.Data.Parameters.szPass ) ) , DispatcherPriority.Background );

                    AppClient.Current.ChangeParameter( Vm.Parameter.Value );
                } );
        }

        private void UpdateData12()
        {
            // Password cannot be bound, so the view model's Data2 is copied in here and
            // OnData2Changed copies edits back.
            pbPassword.Password = Vm.Data2;

            tbName.CaretIndex = tbName.Text.Length;
            // Calls the password box's non-public Select with (length, 0), leaving the caret after
            // the last character.
            pbPassword.GetType().GetMethod( "Select" , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).Invoke( pbPassword , new object[] { pbPassword.Password.Length , 0 } );

            // Focus goes to the password only when a name is present and the password is empty.
            if( !string.IsNullOrEmpty( tbName.Text ) && string.IsNullOrEmpty( pbPassword.Password ) )
                pbPassword.Focus();
            else
                tbName.Focus();
        }

        private void UpdateData12( string data1 , string data2 )
        {
            Vm.UpdateData12( data1 , data2 );
            UpdateData12();
        }

        private void ChangeCfgParam()
        {
            // Owner makes the configuration dialog belong to this window, so it stays in front of
            // it.
            WinCfgParam dialog = new WinCfgParam
            {
                Owner = this
            };
            // A parameter picked in the dialog is written to Vm.Parameter.Value.
            dialog.OnSelected += ( name , parameter ) => Vm.Parameter.Value = parameter;
            _ = dialog.ShowDialog();
        }

        private void OnData2Changed( object sender , RoutedEventArgs e ) => Vm.Data2 = ( sender as PasswordBox ).Password;

        private void OnChangeConfig( object sender , RoutedEventArgs e ) => ChangeCfgParam();

        private void Grid_PreviewKeyDown( object sender , KeyEventArgs e )
        {
            if( Key.Return == e.Key )
            {
                // Fields are ordered focused first, because false sorts before true. The first
                // empty field takes focus and swallows Return, and with both fields filled Return
                // passes on.
                foreach( FrameworkElement ctrl in new FrameworkElement[] { tbName , pbPassword }.OrderBy( x => !x.IsFocused ) )
                {
                    string text = null;
                    if( ctrl is PasswordBox box )
                        text = box.Password;
                    if( ctrl is TextBox tb )
                        text = tb.Text;
                    if( string.IsNullOrEmpty( text ) )
                    {
                        ctrl.Focus();
                        e.Handled = true;
                        break;
                    }
                }
            }
        }
    }
}
