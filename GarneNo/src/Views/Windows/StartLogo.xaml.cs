using System.Windows;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// StartLogo.xaml 的交互逻辑
    /// </summary>
    public partial class StartLogo : Window
    {
        public StartLogo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These setters are write-only and push text straight into their text blocks; nothing can
        /// be read back.
        /// </summary>
        public string Copyright { set { tbCopyright.Text = value; } }
        public string Rigister { set { tbRegister.Text = value; } }
        public string RigisterDetail { set { tbRegisterDetail.Text = value; } }
        public string License { set { tbLicense.Text = value; } }
        public string LicenseDetail { set { tbLicenseDetail.Text = value; } }
    }
}
