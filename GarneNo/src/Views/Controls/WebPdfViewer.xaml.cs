/*
 * Child dialog view that shows a PDF in a browser control. Setting WndText hands the text to
 * VmWebPdfViewer, which decides the source. If the source can be shown it is navigated to,
 * otherwise the view model's error message is shown.
 */
using System;
using System.Windows;

using GarneNo.ViewModels.Views;

using GarneNo.Models.Interface;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// WebPdfViewer.xaml 的交互逻辑
    /// </summary>
    public partial class WebPdfViewer : IChildDialogView, IMfcWndText
    {
        private VmWebPdfViewer vmWebPdf = null;

        public WebPdfViewer(string MText)
        {
            InitializeComponent();

            vmWebPdf = new VmWebPdfViewer(MText);
        }

        public string WndText
        {
            get => vmWebPdf.Source;

            set
            {
                vmWebPdf.SetPdfSource(value);

                if (vmWebPdf.CanShow)
                {
                    // The control stays disabled from the start of navigation until LoadCompleted
                    // re-enables it.
                    PDFView.IsEnabled = false;

                    // vmWebPdf.Source must be an absolute URI string here, or the Uri constructor
                    // throws.
                    PDFView.Navigate(new Uri(vmWebPdf.Source));

                    PDFView.LoadCompleted += PDFView_LoadCompleted;
                }
                else
                {
                    MessageBox.Show(vmWebPdf.ErrorMessage);
                }
            }
        }

        private void PDFView_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Re-enables only if the control is still in the visual tree when loading finishes.
            if (PDFView.IsLoaded)
            {
                PDFView.IsEnabled = true;
            }
        }

        public void Save()
        {
        }
    }
}
