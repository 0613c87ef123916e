/*
 * Maps file extensions to MIME type strings through a static table that the static constructor
 * fills once, before the class is first used. GetMimeType normalizes the given extension and looks
 * it up, returning null when no entry exists.
 */
using System.Collections.Generic;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// A set of <see cref="MimeTypes"/> utility methods.
  /// </summary>
  internal class MimeTypes
  {
    private static readonly Dictionary<string, string> extensionMimeType = new Dictionary<string, string>();

    /// <summary>
    /// Gets the mime type for the specified file extension.
    /// </summary>
    /// <param name="fileExtension">The file extension.</param>
    /// <returns>The mime type, or <see langword="null"/> if it is unknown.</returns>
    public static string GetMimeType(string fileExtension)
    {
      if (fileExtension==null)
        return null;
      // Trim strips dots only at the ends, so ".PDF" becomes "pdf" and finds application/pdf,
      // while "tar.gz" keeps its inner dot and matches nothing.
      string trimmedFileExtension = fileExtension.Trim(new [] {'.'}).ToLowerInvariant();
      string result;
      if (extensionMimeType.TryGetValue(trimmedFileExtension, out result))
        return result;
      return null;
    }

    #region It's about time we have a map

    /// <summary>
    /// Assigning through the indexer rather than calling Dictionary.Add means an extension listed
    /// again replaces its earlier type instead of throwing.
    /// </summary>
    private static void Add(string mimeType, params string[] extensions) 
    { 
      for(int i=0, count = extensions.Length; i<count; i++) {
        extensionMimeType[extensions[i]] = mimeType;
      }
    }
    
    /// <summary>
    /// Registration order decides the result for repeated extensions, because the last Add wins:
    /// "mp4" ends as audio/mp4, "rtf" as text/rtf, "xml" as text/xml and "mpg" as video/mpeg.
    /// </summary>
    static MimeTypes()
    {
      // Text and Application data
      Add("application/atom+xml", "atom");
      Add("application/iges", "iges");
      Add("application/javascript", "js");
      Add("application/dxf", "dxf");
      Add("application/mp4", "mp4");
      // "iges" is registered again with the same type, so only "igs" adds a new key here.
      Add("application/iges", "igs", "iges");
      Add("application/octet-stream", "bin");
      Add("application/msword", "doc");
      Add("application/pdf", "pdf");
      Add("application/postscript", "ai", "eps", "ps");
      Add("application/rtf", "rtf");
      Add("application/sgml", "sgml");
      Add("application/vnd.ms-excel", "xls");
      Add("application/vnd.ms-powerpoint", "ppt");
      Add("application/xml", "xml");
      Add("application/x-tar", "tar");
      Add("application/zip", "man");

      // Multimedia
      Add("audio/basic", "au", "snd");
      Add("audio/mpeg", "mpg", "mp3");
      Add("audio/mp4", "mp4");
      Add("audio/x-aiff", "aif", "aiff", "aifc");
      Add("audio/x-wav", "wav");
      Add("image/gif", "man", "gif");
      Add("image/jpeg", "jpg", "jpeg", "jpe");
      Add("image/png", "png");
      Add("image/tiff", "tiff", "tif");
      Add("image/x-portable-bitmap", "pbm");
      Add("image/x-portable-graymap", "pgm");
      Add("image/x-portable-pixmap", "ppm");
      Add("multipart/x-zip", "zip");
      Add("multipart/x-gzip", "gz" , "gzip");

      // Text
      Add("text/css", "css");
      Add("text/csv", "csv");
      Add("text/html", "htm", "html");
      Add("text/plain", "txt", "g", "h", "c", "cc", "hh", "m", "f90");
      Add("text/richtext", "rtx");
      Add("text/rtf", "rtf");
      Add("text/tab-separated-value", "tsv");
      Add("text/xml", "xml");

      //Video
      Add("video/h264", "h264");
      Add("video/dv", "dv");
      Add("video/mpeg", "mpeg", "mpg", "mpe");
      Add("video/quicktime", "qt", "mov");
      Add("video/msvideo", "avi");

    }

    #endregion
  }
}
