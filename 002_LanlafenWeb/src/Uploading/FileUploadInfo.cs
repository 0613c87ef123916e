using System;
using System.Web;
using Lanlafen.Core;

namespace Lanlafen.Web.Uploading
{
  /// <summary>
  /// Represents upload info.
  /// </summary>
  public class FileUploadInfo
  {
    /// <summary>
    /// Only the byte count is wrapped for thread-safe access; the other properties are plain
    /// auto-properties. Counts are int, so sizes above 2,147,483,647 bytes do not fit.
    /// </summary>
    private ThreadSafeWrap<int> uploadedBytesWrap;

    /// <summary>
    /// Gets or sets uploaded bytes.
    /// </summary>
    public int UploadedBytes
    {
      get { return uploadedBytesWrap.Value; }
      set { uploadedBytesWrap.Value = value; }
    }

    /// <summary>
    /// Gets or sets file upload state.
    /// </summary>
    public FileUploadState UploadState { get; set; }

    /// <summary>
    /// Gets or sets file upload error.
    /// </summary>
    public Exception Error { get; set; }

    /// <summary>
    /// Gets or sets upload ID.
    /// </summary>
    public string UploadID { get; set; }

    /// <summary>
    /// Gets or sets uploaded file path.
    /// </summary>
    public string UploadedFilePath { get; set; }

    /// <summary>
    /// Gets or sets uploaded file name.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets total uploading size.
    /// </summary>
    public int TotalBytes { get; set; }

    private static string GetApplicationKey(string uploadID)
    {
      return "Lanlafen.Upload:" + uploadID;
    }

    /// <summary>
    /// Sets file upload info to the specified <see cref="HttpContext"/>.
    /// </summary>
    /// <param name="context"><see cref="HttpContext"/> to sets.</param>
    /// <param name="uploadInfo"><see cref="FileUploadInfo"/> that sets.</param>
    public static void Set(HttpContext context, FileUploadInfo uploadInfo)
    {
      // Stored in Application state, which all sessions and requests share, so upload ids must be
      // unique across users; an entry with the same id is replaced.
      context.Application[GetApplicationKey(uploadInfo.UploadID)] = uploadInfo;
    }

    /// <summary>
    /// Gets file upload info for specified <paramref name="context"/> by its upload id.
    /// </summary>
    /// <param name="context">Http context where info was set.</param>
    /// <param name="uploadID">Upload id.</param>
    /// <returns>The upload info, or <see langword="null"/> if none was set.</returns>
    public static FileUploadInfo Get(HttpContext context, string uploadID)
    {
      if (uploadID==null)
        return null;
      // A missing entry, or one of another type, yields null.
      return context.Application[GetApplicationKey(uploadID)] as FileUploadInfo;
    }

    /// <summary>
    /// Inintializes a instance of <see cref="FileUploadInfo"/> class.
    /// </summary>
    public FileUploadInfo()
    {
      uploadedBytesWrap = new ThreadSafeWrap<int>(0, this);
    }
  }
}
