/*
 * A PDF preview whose view model is built from the source path. If building it throws, the message
 * is kept in ExMsg and the control becomes its own DataContext. When no error occurred, the svErr
 * element is removed from its parent panel. Hyperlink navigation passes the link's absolute URI to
 * Process.TryStart.
 */
using System;
using System.Windows;
using GarneNo.Models.Interface;
using GarneNo.ViewModels.Views;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models;
using System.Windows.Navigation;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// PDF预览
    /// </summary>
    public partial class PdfViewer : IChildDialogView, IMfcWndText
    {
        public string ExMsg { get; }
        public PdfViewer(string fullSource)
        {
            try
            {
                DataContext = new VmPdfViewer(fullSource);
            }
            catch (Exception ex)
            {
                ExMsg = Ex.GetMessage(ex);
                DataContext = this;
            }

            InitializeComponent();
            if (string.IsNullOrEmpty(ExMsg))
                (svErr.Parent as System.Windows.Controls.Panel).Children.Remove(svErr);
        }

        #region IChildDialogView
        private string wndText;
        public string WndText
        {
            get => wndText;
            set => wndText = value;
        }

        public void Save()
        { }
        #endregion

        private void OnRequestNavigateToAdobeAcrobatReader(object sender, RequestNavigateEventArgs e)
        {
            Process.TryStart(e.Uri.AbsoluteUri);
        }
    }
}
