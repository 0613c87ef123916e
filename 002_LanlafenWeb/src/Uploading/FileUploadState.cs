/*
 * State of a file upload; the values start at 1, so zero matches no state.
 */
namespace Lanlafen.Web.Uploading
{
  public enum FileUploadState
  {
    Processing = 1,
    Failed,
    Canceled,
    Complete
  }
}
