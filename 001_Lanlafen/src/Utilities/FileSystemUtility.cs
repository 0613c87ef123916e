using System;
using System.Collections.Generic;
using System.IO;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// A set of utility methods for the file system.
  /// </summary>
  public class FileSystemUtility
  {
    #region Copy, Move, Delete

    /// <summary>
    /// Copies the specified directory.
    /// </summary>
    /// <param name="sourceDirectory">The source directory.</param>
    /// <param name="targetDirectory">The target directory.</param>
    public static void CopyDirectory(string sourceDirectory, string targetDirectory)
    {
      // Guarantees a trailing separator, so each child name can be appended by plain
      // concatenation. An empty target string throws IndexOutOfRangeException here.
      if (targetDirectory[targetDirectory.Length - 1]!=Path.DirectorySeparatorChar)
        targetDirectory = targetDirectory + Path.DirectorySeparatorChar;
      if (!Directory.Exists(targetDirectory)) 
        Directory.CreateDirectory(targetDirectory);
      // Files and subdirectories come back in one list and are told apart below; subdirectories
      // are copied by recursion to any depth.
      string[] fileSystemEntries = Directory.GetFileSystemEntries(sourceDirectory);
      foreach (string fileSystemEntry in fileSystemEntries) {
        // Existing target files are overwritten because the overwrite flag passed to File.Copy is
        // true.
        if (Directory.Exists(fileSystemEntry))
          CopyDirectory(fileSystemEntry, targetDirectory + Path.GetFileName(fileSystemEntry));
        else
          File.Copy(fileSystemEntry, targetDirectory + Path.GetFileName(fileSystemEntry), true);
      }
    }

    #endregion
    #region GetExtension, GetName, IsHidden

    /// <summary>
    /// Gets the extension of the specified file or directory path.
    /// </summary>
    /// <param name="path">The file or directory path.</param>
    /// <returns>
    /// Extension of the specified file or directory (e.g. "txt" for "c:\MyFile.txt").
    /// </returns>
    public static string GetExtension(string path)
    {
      // Captures everything after the last dot of the last path segment, so "a\b.tar.gz" gives
      // "gz". A segment with no dot gives "", and a path ending in a slash gives "".
      return System.Text.RegularExpressions.Regex.Match(path, @"[^\\\/]*\.([^\\\/]*)$").Groups[1].Value;
    }

    /// <summary>
    /// Gets the name of the specified file or directory path.
    /// </summary>
    /// <param name="path">The file or directory path.</param>
    /// <returns>
    /// Name of the specified file or directory.
    /// </returns>
    public static string GetName(string path)
    {
      // The last segment after any '\' or '/' is returned, so a path ending in a separator gives
      // "".
      return System.Text.RegularExpressions.Regex.Match(path, "(?'value'[^\\\\\\/]*)$").Groups["value"].Value;
    }

    /// <summary>
    /// Determines whether the specified filesystem object is hidden.
    /// </summary>
    /// <param name="path">A path to check.</param>
    /// <returns>
    /// <see langword="True"/> if file or directory is hidden;
    /// otherwise <see langword="false"/>.
    /// </returns>
    public static bool IsHidden(string path)
    {
      return (new FileInfo(path).Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
    }

    #endregion

    /// <summary>
    /// Determines whether the specified path is a child of the parent path.
    /// </summary>
    /// <param name="parentPath">The parent path.</param>
    /// <param name="childPath">The child path.</param>
    /// <returns>
    /// <see langword="True"/> if the child path lies within the parent path;
    /// otherwise <see langword="false"/>.
    /// </returns>
    public static bool IsChild(string parentPath, string childPath)
    {
      // Both paths are made full and stripped of leading and trailing slashes, so a trailing slash
      // on either one does not change the result.
      childPath = Path.GetFullPath(childPath).Trim('\\', '/');
      parentPath = Path.GetFullPath(parentPath).Trim('\\', '/'); 
      // StartsWith here is culture-sensitive and case-sensitive.
      if (!childPath.StartsWith(parentPath))
        return false;
      string remainder = childPath.Substring(parentPath.Length);
      // Equal paths give an empty remainder, so a path is not a child of itself.
      if (remainder==string.Empty)
        return false;
      // Requiring a separator right after the prefix rejects siblings that share a prefix, for
      // example "C:\app" and "C:\app2".
      if (remainder[0]==Path.DirectorySeparatorChar || remainder[0]==Path.AltDirectorySeparatorChar)
        return true;
      return false;
    }

    /// <summary>
    /// Maps the virtual path to the physical path.
    /// Do not use this method outside of the web
    /// applications (it will fail with exception).
    /// </summary>
    /// <param name="path">The path to map.</param>
    /// <returns>Physical path for the specified virtual path.</returns>
    /// <exception cref="NullReferenceException">
    /// <see cref="System.Web.HttpContext"/>.<see cref="System.Web.HttpContext.Current"/> 
    /// is <see langword="null" />.</exception>
    public static string MapPath(string path)
    {
      // The path is appended to the application root with "/" and is not normalized. For example
      // "img/a.png" with a root of "C:\site\" gives "C:\site\/img/a.png".
      return System.Web.HttpContext.Current.Server.MapPath("~") + "/" + path;
    }

    #region SplitPathToFragments, RelativePath

    /// <summary>
    /// Splits the specified path to fragments.
    /// </summary>
    /// <param name="path">The path to split.</param>
    /// <returns>The array of file path fragments.</returns>
    public static string[] SplitPathToFragments(string path)
    {
      List<string> result = new List<string>();
      // separatorIndex holds the last separator seen and lastCharIndex the last non-separator. A
      // fragment is emitted only when lastCharIndex > separatorIndex, so repeated, leading and
      // trailing separators never produce empty fragments.
      int separatorIndex = -1;
      int lastCharIndex = -1;
      for (int i = 0; i < path.Length; i ++) {
        char currentChar = path[i];
        if (currentChar=='\\' || currentChar=='/') {
          if (lastCharIndex > separatorIndex)
            result.Add(path.Substring(
              separatorIndex + 1, i - separatorIndex - 1));
          separatorIndex = i;
        }
        else
          lastCharIndex = i;
      }
      // Flushes the final fragment when the path does not end in a separator. For "/a//b/" the
      // result is ["a","b"].
      if (lastCharIndex > separatorIndex)
        result.Add(path.Substring(
          separatorIndex + 1,
          path.Length - separatorIndex - 1));
      return result.ToArray();
    }

    /// <summary>
    /// Gets the relative path between the specified paths.
    /// </summary>
    /// <param name="pathFrom">The source path.</param>
    /// <param name="pathTo">The target path.</param>
    public static string RelativePath(string pathFrom, string pathTo)
    {
      string[] fragmentsFrom = SplitPathToFragments(pathFrom);
      string[] fragmentsTo = SplitPathToFragments(pathTo);
      int minCount = fragmentsFrom.Length < fragmentsTo.Length ?
        fragmentsFrom.Length : fragmentsTo.Length;
      // Index of the last common leading fragment, compared case-insensitively; -1 when even the
      // first fragments differ.
      int lastEqualFragmentIndex = -1;
      for (int i = 0; i < minCount; i++) {
        if (string.Equals(
          fragmentsFrom[i], fragmentsTo[i], StringComparison.InvariantCultureIgnoreCase)) {
          lastEqualFragmentIndex = i;
        }  
        else
          break;
      }
      System.Text.StringBuilder result = new System.Text.StringBuilder();
      // One "..\" is added for each fragment of pathFrom after the common part. From "a\b\c" to
      // "a\d\e" this gives "..\..\d\e".
      for (int i = lastEqualFragmentIndex + 1; i < fragmentsFrom.Length; i++)
        if (fragmentsFrom[i].Length > 0)
          result.Append(@"..\");
      for (int i = lastEqualFragmentIndex + 1; i < fragmentsTo.Length - 1; i++)
        result.Append(fragmentsTo[i] + @"\");
      // If pathTo has no fragments (empty or only slashes), the index here is -1 and this throws.
      result.Append(fragmentsTo[fragmentsTo.Length - 1]);
      return result.ToString();
    }

    #endregion
  }
}
