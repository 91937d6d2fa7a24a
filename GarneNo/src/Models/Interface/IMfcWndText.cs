/*
 * Contracts for views with settable window text and for savable child dialogs.
 */
namespace GarneNo.Models.Interface
{
  public interface IMfcWndText
  {
    string WndText { get; set; }
  }


  public interface IChildDialogView : IMfcWndText
  {
    void Save();
  }
}
