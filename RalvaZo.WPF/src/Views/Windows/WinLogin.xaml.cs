/*
 * Login dialog around VmWinLogin. On load it registers the view model with AppClient and fills the
 * name and password fields. When a parameter is needed and no auth info exists, it takes the saved
 * parameter or offers to create one. A parameter change reloads the client and refreshes the
 * stored user and password. Yes is enabled only while IsAuthenticated holds, applying requires
 * TryLoginDb to succeed, and Return moves focus to the first empty field.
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
    /// <summary>Interaction logic for WinLogin.xaml</summary>
    public partial class WinLogin : ToolWindow
    {
        public VmWinLogin Vm;

        protected override string SubTitle => "Login";

        public WinLogin()
        {
            DataContext = Vm = new VmWinLogin();
            InitializeComponent();

            // FallbackValue keeps Yes disabled until the binding resolves.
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

                if (Vm.AppData.HasAuthInfo)
                    return;

                // Takes the selected parameter of a freshly created VmWinCfgParam, or empty when
                // it has no data set. A non-empty value ends setup here.
                Vm.Parameter.Value = new VmWinCfgParam().CfgDataSet?.SelectedParameter ?? string.Empty;
                if ( !string.IsNullOrEmpty( Vm.Parameter.Value ) )
                    return;

                // Posted at Background priority so the question box opens only after the load
                // handler and pending rendering have run.
                Dispatcher.BeginInvoke( new Action( () =>
                {
                    if( !AApp.Current.QuestionBox2( "Keine Parameterkonfiguration gefunden.\nMöchten Sie jetzt eine erstellen?" ) )
                        return;
                    ChangeCfgParam();
                } ), DispatcherPriority.Background );
            }, () => AppClient.Current.RemDuHandler( Vm ) );

            // Errors from changing the parameter go to a message box. The refresh is posted to the
            // dispatcher so the controls are touched on the UI thread, and missing parameters fall
            // back to an empty user and password.
            Vm.Parameter.Changed += () =>
                Ex.TryTask( () =>
                {
                    AppClient.Current.ChangeParameter( Vm.Parameter.Value );
                    Dispatcher.BeginInvoke( new Action( () =>
                        UpdateData12( AppClient.Current.Data.Parameters?.szUser ?? string.Empty,
                            AppClient.Current.Data.Parameters?.szPass ?? string.Empty ) ),DispatcherPriority.Background);
                },
                    ex => AppClient.Current.MsgBox( ex ) );
        }

        private void UpdateData12()
        {
            // PasswordBox.Password is not a dependency property, so it is copied in here and
            // copied back by OnData2Changed.
            pbPassword.Password = Vm.Data2;

            tbName.CaretIndex = tbName.Text.Length;
            // PasswordBox has no public caret API. Its non-public Select(start, length) is called
            // with (length, 0) to place the caret after the last character.
            pbPassword.GetType().GetMethod( "Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).Invoke( pbPassword, new object[] { pbPassword.Password.Length, 0 } );

            // A filled name with an empty password focuses the password; every other case focuses
            // the name.
            if( !string.IsNullOrEmpty( tbName.Text ) 
                && string.IsNullOrEmpty( pbPassword.Password ) )
                pbPassword.Focus();
            else
                tbName.Focus();
        }

        private void UpdateData12( string data1 , string data2 )
        {
            // The view model is updated first so the refresh below reads the new Data2.
            Vm.UpdateData12( data1 , data2 );
            UpdateData12();
        }

        private void ChangeCfgParam()
        {
            WinCfgParam dialog = new WinCfgParam();
            // A parameter chosen in the modal dialog is stored in Vm.Parameter.Value.
            dialog.OnSelected += ( name , parameter ) => Vm.Parameter.Value = parameter;
            _ = dialog.ShowDialog();
        }

        private void OnData2Changed( object sender , RoutedEventArgs e ) => Vm.Data2 = ( sender as PasswordBox ).Password;

        private void OnChangeConfig( object sender , RoutedEventArgs e ) => ChangeCfgParam();

        protected override void OnApply( object sender , RoutedEventArgs e )
        {
            // A failed database login keeps the dialog open; only success reaches base.OnApply.
            if( !Vm.TryLoginDb() )
                return;

            base.OnApply( sender , e );
        }

        private void Grid_PreviewKeyDown( object sender , KeyEventArgs e )
        {
            if( Key.Return == e.Key )
            {
                // OrderBy on !IsFocused puts the focused field first, because false sorts before
                // true. Example: name filled, password empty, name focused. The name is skipped
                // and focus moves to the password.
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
                        // Marking the key handled stops Return from going further while a field is
                        // empty. With both fields filled it passes through.
                        e.Handled = true;
                        break;
                    }
                }
            }
        }
    }
}
