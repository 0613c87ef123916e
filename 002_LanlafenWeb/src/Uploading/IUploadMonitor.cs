/*
 * Receives uploaded byte counts while an upload is in progress.
 */
namespace Lanlafen.Web.Uploading
{
  internal interface IUploadMonitor
  {
    void NotifyUploaded(int uploadedBytes);
  }
}
