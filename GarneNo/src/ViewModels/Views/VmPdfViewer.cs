/*
 * Disposable view model for a PDF viewer; its constructor, LoadPdf and disposal hook have empty
 * bodies.
 */
namespace GarneNo.ViewModels.Views
{
    using RalvaZo.Models.Data;
    using GarneNo.ViewModels.Data;

    public class VmPdfViewer : ADisposable
    {
        public VmPdfViewer(string fullSource)
        {
        }

        public void LoadPdf(string pdfPath)
        {
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
        }
    }
}
