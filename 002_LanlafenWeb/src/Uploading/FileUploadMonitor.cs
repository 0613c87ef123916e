/*
 * Records the latest uploaded byte count on UploadInfo, which must be set before the first
 * notification.
 */
namespace Lanlafen.Web.Uploading
{
  internal class FileUploadMonitor : IUploadMonitor
  {
    public FileUploadInfo UploadInfo { get; set; }

    public void NotifyUploaded(int uploadedBytes)
    {
      UploadInfo.UploadedBytes = uploadedBytes;
    }
  }
}
