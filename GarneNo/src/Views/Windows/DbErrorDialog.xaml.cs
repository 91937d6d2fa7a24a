/*
 * Shows a database error together with diagnostic values about the session. Most of those values
 * are read from the database when the dialog opens; two more are read when a mail is sent. The
 * constructor builds ErrorCmd from the failed command plus a tab-aligned block of client, Windows,
 * application and session values, then sets the message and error number. The bound properties
 * ErrorText, HasErrorMsg, IsShowingDetails and ShowingDetailsBtText are derived from those fields
 * through change notifications. OnSendMail builds a percent-encoded mailto request from the same
 * values and hands it to the shell.
 */
using RalvaZo.Models.DbUsage;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// Interface zur Anzeige von Fehlern, die bei der Datenbankabfrage auftraten. 
    /// </summary>
    public partial class DbErrorDialog : Controls.Window, INotifyPropertyChanged

    {
        /// <summary>
        /// This prefix is joined in front of the fetched application version in the constructor.
        /// </summary>
        private const string _versionPrefix = "2019.10";

        private readonly string _clientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private string _windows;
        /// <summary>
        /// Field initializers run before the constructor body, so opening the dialog costs eleven
        /// synchronous Execute calls, and the values are those at open time. The cast throws if
        /// DbUsage is not an NordazaDbUsage.
        /// </summary>
        private readonly string _arbeitsPlatz = App.Current.DbUsage.Execute("W $G(%AP)", false);
        private readonly string _benutzerGruppe = App.Current.DbUsage.Execute("W $G(%BG)", false);
        private readonly string _dbVersion = App.Current.DbUsage.Execute("W $ZV", false);
        private readonly string _uci = App.Current.DbUsage.Execute("W $G(%HOME)", false);
        private readonly string _mandant = App.Current.DbUsage.Execute("W $G(%MI)", false);
        private readonly string _wirtschaftsjahr = App.Current.DbUsage.Execute("W $G(%WJ)", false);
        private readonly string _dialog = App.Current.DbUsage.Execute("W $G(%DN)", false);
        private readonly string _job = App.Current.DbUsage.Execute("W $G(%JOB)", false);
        private readonly string _userid = App.Current.DbUsage.Execute("W $G(%USER)", false);
        private readonly string _memo = App.Current.DbUsage.Execute("W $G(%MEMO)", false);
        private string _currentUCIVersion;

        /// <summary>
        /// Gibt die Kundennummer beim Öffnen des Fensters an.
        /// </summary>
        private readonly string _customerId = App.Current.DbUsage.Execute("W $G(^Z(\"KUNDEN-NUMMER\"))", false);


        /// <summary>
        /// Gibt den Fehlerstatus an, der aus er DB-Abfrage erhalten wurde.
        /// </summary>
        private int? ErrorNum;

        /// <summary>
        /// Gibt den ausgeführten Befehl an, der die Fehlermeldung hervorgerufen hat.
        /// </summary>
        string errorCmd;
        /// <summary>
        /// ErrorCmd never raises a notification for itself; it raises notifications for the three
        /// bound properties that depend on it.
        /// </summary>
        string ErrorCmd
        {
            get => errorCmd;
            set
            {
                errorCmd = value;
                NotifyPropertyChanged(nameof(ErrorText));
                NotifyPropertyChanged(nameof(HasErrorMsg));
                NotifyPropertyChanged(nameof(IsShowingDetails));
            }
        }

        /// <summary>
        /// Gibt die momentane Fehlermeldung zurück.
        /// </summary>
        string errorMsg;
        string ErrorMsg
        {
            get => errorMsg;
            set
            {
                errorMsg = value;
                // Assigning ErrorCmd its own value reuses that setter to raise the same three
                // notifications after the message changes.
                ErrorCmd = errorCmd;
            }
        }

        /// <summary>
        /// Number and message are joined without a space: number 5 and message "x" give "(#5)x";
        /// with no number only "x" remains.
        /// </summary>
        private string ErrorNumMsg => (ErrorNum.HasValue ? $"(#{ErrorNum.Value})" : string.Empty) + ErrorMsg;

        /// <summary>
        /// Gibt den benutzerfreundlichen Fehler zurück, der angezeigt werden soll.
        /// </summary>
        public string ErrorText => ErrorNumMsg + Environment.NewLine + "Line to execute: " + ErrorCmd;
        /// <summary>
        /// The constructor always appends the diagnostic block to ErrorCmd, so after construction
        /// this is true even for an empty cmd and err.
        /// </summary>
        public bool HasErrorMsg => !string.IsNullOrEmpty(ErrorCmd) || !string.IsNullOrEmpty(ErrorMsg);

        public bool isShowingDetails = false;
        public bool IsShowingDetails
        {
            // The details stay hidden whenever there is nothing to show, whatever the stored flag
            // says.
            get => HasErrorMsg && isShowingDetails;
            set
            {
                isShowingDetails = value;
                NotifyPropertyChanged(nameof(IsShowingDetails));
                NotifyPropertyChanged(nameof(ShowingDetailsBtText));
                // Sets Left up by 1e-11 and back at Render priority; the net position does not
                // change, but WPF processes Left twice after the new details state has been
                // announced.
                Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    Left += 1e-11;
                    Left -= 1e-11;
                }));
            }
        }
        /// <summary>
        /// The label's arrows flip with the details state: "&gt;&gt; _Details" while open,
        /// "_Details &gt;&gt;" while closed.
        /// </summary>
        public string ShowingDetailsBtText => IsShowingDetails ? ">> _Details" : "_Details >>";

        /// <summary>
        /// Zeigt eine neue UI, die über die Datenbankfehler informiert.
        /// </summary>
        public DbErrorDialog(string cmd, string err, int? errno)
        {
            //windows version
            getWindowsVersionInReadableFromat(out _windows);

            //set UCI Version
            _currentUCIVersion = App.Current.DbUsage.FetchAppVersion();
            // A null or empty version stays as it is; "5" becomes "2019.10.5".
            _currentUCIVersion = string.IsNullOrEmpty(_currentUCIVersion) ? _currentUCIVersion : (_versionPrefix + "." + _currentUCIVersion);

            // Each diagnostic line is "label:" plus tabs and a value; the field values were
            // already read when the dialog opened.
            ErrorCmd = cmd + "\r\n\r\nClientVersion:\t\t" + _clientVersion + "\r\nWindows:\t\t" + _windows + "\r\nAnwendungs-Version:\t" + _currentUCIVersion +"\r\nServersystem:\t\t" + _dbVersion
             + "\r\n%Home:\t\t\t" + _uci + "\r\n%User:\t\t\t" + _userid + "\r\n%Memo:\t\t\t" + _memo + "\r\n%AP:\t\t\t" + _arbeitsPlatz + "\r\n%DN:\t\t\t" + _dialog + "\r\n%BG:\t\t\t" + _benutzerGruppe + "\r\n%WJ:\t\t\t"
             + _wirtschaftsjahr + "\r\n%MI:\t\t\t" + _mandant + "\r\n%Job:\t\t\t"+ _job;
            // These values are set before InitializeComponent and before DataContext, so the first
            // binding pass reads the final values.
            ErrorMsg = err;
            ErrorNum = errno;
            InitializeComponent();
            DataContext = this;
            // The window icon is the standard system exclamation icon.
            imIcon.Source = new ImageUtil().ImageSourceFromIcon(System.Drawing.SystemIcons.Exclamation);
        }


        /// <summary>
        /// Same as the main constructor, but with no error number, so ErrorNumMsg contains only the
        /// message.
        /// </summary>
        public DbErrorDialog(string cmd, string err) : this(cmd, err, null)
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            // Raised on the calling thread with the property name as given.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void getWindowsVersionInReadableFromat(out string outparam)
        {
            // On a 64-bit OS the 64-bit registry view is opened, so a 32-bit process reads the
            // real key instead of the redirected one.
            RegistryView rv = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, rv);
            key = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");

            string productName = key.GetValue("ProductName").ToString();
            // GetValue returns null for a missing value; with ?. these optional values become null
            // and are concatenated as empty.
            string displayVersion = key.GetValue("DisplayVersion")?.ToString();
            string installationType = key.GetValue("InstallationType")?.ToString();
            // Convert.ToInt32(null) gives 0, so a missing CurrentBuild never triggers the rename
            // below.
            int currentBuild = Convert.ToInt32(key.GetValue("CurrentBuild"));
            string ubr = key.GetValue("UBR")?.ToString();

            // Windows 11 still reports "Windows 10" in ProductName, so builds 22000 and up are
            // renamed: "Windows 10 Pro" at build 22631 becomes "Windows 11 Pro".
            if (currentBuild >= 22000 && productName.Contains("10"))
            {
                productName = productName.Replace("10", "11");
            }

            // Gives, for example, "Windows 11 Pro  23H2(2861)", with two spaces and no space
            // before the parenthesis.
            outparam = productName + "  " + displayVersion + "(" + ubr + ")";
        }

        /// <summary>
        /// Diese Funktion fügt die Fehlermeldungen in die Mail-Nachricht ein.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSendMail(object sender, RoutedEventArgs e)
        {
            
            //find cc email related with current customer
            var ccmail = App.Current.DbUsage.Execute("W $G(^Z(\"FP\",\"TOOLS\",48))", false);


            //target mail
            var mail = "support@softwarehaus.example";

            //subject
            var subject = "NORDAZA Konflikt";
            // The body starts with a form for the user to fill in, followed by the diagnostic
            // values captured when the dialog opened.
            var body = "Bitte füllen Sie das Formular aus, bevor Sie diese E-Mail abschicken. Vielen Dank." + Environment.NewLine + Environment.NewLine;
            body += "KNR: " + _customerId + Environment.NewLine;
            body += "Firma: " + Environment.NewLine;
            body += "Name: " + Environment.NewLine;
            body += "Telefon-Nummer: " + Environment.NewLine;
            body += "Beschreibung: " + Environment.NewLine + Environment.NewLine + Environment.NewLine;
            body += "Client: " + _clientVersion + Environment.NewLine;
            body += "Windows: " + _windows + Environment.NewLine;
            body += "Anwendungs-Version: " + _currentUCIVersion + Environment.NewLine;
            body += "Serversystem: " + _dbVersion + Environment.NewLine + Environment.NewLine;
            body += "Konfliktmeldung: " + ErrorMsg + Environment.NewLine + Environment.NewLine;
            body += "%Home: " + _uci + Environment.NewLine;
            body += "%User: " + _userid + Environment.NewLine;
            body += "%Memo: " + _memo + Environment.NewLine;
            body += "%AP: " + _arbeitsPlatz + Environment.NewLine;
            body += "%DN: " + _dialog + Environment.NewLine;
            body += "%BG: " + _benutzerGruppe + Environment.NewLine;
            // %WM and, further down, $H are read from the database at send time and not when the
            // dialog opens.
            body += "%WM: " + App.Current.DbUsage.Execute("W $G(%WM)", false) + Environment.NewLine;
            body += "%WJ: " + _wirtschaftsjahr + Environment.NewLine;
            body += "%MI: " + _mandant + Environment.NewLine;
            body += "%JOB: " + _job + Environment.NewLine;
            body += "%H: " + App.Current.DbUsage.Execute("W $H", false) + Environment.NewLine;

            // Percent-encoding keeps spaces, umlauts and line breaks intact inside the mailto URI.
            subject = Uri.EscapeDataString(subject);
            body = Uri.EscapeDataString(body);

            var mailtoMessage = "mailto:" + mail;
            // The cc parameter is added only when the database returned a non-empty address; both
            // branches end with "&" so the body can be appended next.
            if (!string.IsNullOrEmpty(ccmail))
                mailtoMessage = mailtoMessage + "?cc=" + ccmail + "&subject=" + subject + "&"; //Let client decide wether default mail program or not
            else
                mailtoMessage = mailtoMessage + "?subject=" + subject + "&"; //Let client decide wether default mail program or not
            mailtoMessage = mailtoMessage + "body=" + body;
            ProcessStartInfo sInfo = new ProcessStartInfo(mailtoMessage)
            {
                Verb = "open",
                RedirectStandardError = false,
                RedirectStandardOutput = false,
                UseShellExecute = true
            };

            // UseShellExecute passes the mailto URI to whichever program is registered for it.
            Process.Start(sInfo);
        }

        /// <summary>
        /// Schliesst bei ESC das Fenster.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog only when Alt, Ctrl and Windows are all released; Shift
            // does not block it.
            if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows)) is 0)
                switch (e.Key)
                {
                    case Key.Escape:
                        Close();
                        break;
                }
        }

    }
}
