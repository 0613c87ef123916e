using System;
using System.IO;
using System.Text;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// A set of utility methods for <see cref="Stream"/>
  /// and related classes.
  /// </summary>
  public static class StreamUtility
  {
    /// <summary>
    /// Copies data from the input stream 
    /// to the output stream until input stream ends.
    /// </summary>
    /// <param name="source">Source stream.</param>
    /// <param name="target">Target stream.</param>
    public static void CopyData(Stream source, Stream target)
    {
      CopyData(source, target, 1024);
    }

    /// <summary>
    /// Copies data from the input stream 
    /// to the output stream until input stream ends.
    /// </summary>
    /// <param name="source">Source stream.</param>
    /// <param name="target">Target stream.</param>
    /// <param name="bufferSize">Size of the copying buffer.</param>
    public static void CopyData(Stream source, Stream target, int bufferSize)
    {
      CopyData(source, target, bufferSize, 0);
    }

    /// <summary>
    /// Copies data from the input stream 
    /// to the output stream.
    /// </summary>
    /// <param name="source">Source stream.</param>
    /// <param name="target">Target stream.</param>
    /// <param name="bufferSize">Size of the copying buffer.</param>
    /// <param name="count">Number of bytes to copy. <see langword="0"/>
    /// or a negative value to copy until the input stream ends.</param>
    public static void CopyData(Stream source, Stream target, int bufferSize, int count)
    {
      // A count of zero or below means copy until Read returns 0.
      if (count <= 0) {
        byte[] buffer = new byte[bufferSize];
        while (true) {
          int bytesRead = source.Read(buffer, 0, bufferSize);
          if (bytesRead > 0)
            target.Write(buffer, 0, bytesRead);
          else
            break;
        }
      } else {
        byte[] buffer = new byte[bufferSize];
        // Read asks for at most the remaining count, so no more than count bytes are copied. When
        // count reaches 0, Read is asked for 0 bytes, returns 0, and the loop ends. A source that
        // ends early also stops the loop.
        while (count >= 0) {
          int bytesRead = source.Read(buffer, 0, Math.Min(bufferSize, count));
          count -= bytesRead;
          if (bytesRead > 0)
            target.Write(buffer, 0, bytesRead);
          else
            break;
        }
      }
    }

    /// <summary>
    /// Converts the specified text to the stream.
    /// </summary>
    /// <param name="text">The text to convert to the stream.</param>
    /// <param name="encoding">The encoding of a text.</param>
    /// <returns>
    /// The stream containing the specified text, 
    /// encoded with the specified encoding.
    /// </returns>
    public static Stream StringToStream(string text, Encoding encoding)
    {
      MemoryStream result = new MemoryStream();
      // The writer is not disposed on purpose, because disposing it would close the MemoryStream.
      // Flush pushes the encoded bytes instead, including any preamble the encoding writes.
      StreamWriter writer = new StreamWriter(result, encoding);
      writer.Write(text);
      writer.Flush();
      // The stream is rewound so callers read it from the start.
      result.Position = 0;
      return result;
    }
  }
}
