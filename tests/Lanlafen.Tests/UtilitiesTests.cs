/*
 * Tests assorted helpers: copying streams and turning a string into a stream, copying a directory
 * tree, path name helpers, GetSafe on dictionaries, ProfilerStatistics rendering, and
 * FileUploadInfo kept in application state. Each test builds its own data. The directory test
 * works in a uniquely named temporary folder that is deleted in finally even when an assertion
 * fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using Lanlafen.Utilities;
using Lanlafen.Web.Uploading;
using Xunit;

namespace Lanlafen.Tests
{
  public class UtilitiesTests
  {
    [Fact]
    public void CopyDataCopiesAllOrTheGivenCount()
    {
      var source = new MemoryStream(Encoding.ASCII.GetBytes("0123456789abcdef"));
      var target = new MemoryStream();
      // With three arguments all 16 bytes arrive, so 3 doesn't limit how many are copied.
      StreamUtility.CopyData(source, target, 3);
      Assert.Equal("0123456789abcdef", Encoding.ASCII.GetString(target.ToArray()));

      source.Position = 0;
      target = new MemoryStream();
      // With a fourth argument exactly that many bytes, 7, are copied, and the source stops just
      // after them.
      StreamUtility.CopyData(source, target, 4, 7);
      Assert.Equal("0123456", Encoding.ASCII.GetString(target.ToArray()));
      Assert.Equal(7, source.Position);
    }

    [Fact]
    public void StringToStreamIsRewoundAndEncoded()
    {
      // UTF-8 without a byte order mark, so reading back yields exactly the text. The stream comes
      // back already at position 0.
      var stream = StreamUtility.StringToStream("héllo", new UTF8Encoding(false));
      Assert.Equal(0, stream.Position);
      Assert.Equal("héllo", new StreamReader(stream, Encoding.UTF8).ReadToEnd());
    }

    [Fact]
    public void CopyDirectoryCopiesNestedFolders()
    {
      string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      string source = Path.Combine(root, "src");
      Directory.CreateDirectory(Path.Combine(source, "a", "b"));
      File.WriteAllText(Path.Combine(source, "top.txt"), "top");
      File.WriteAllText(Path.Combine(source, "a", "b", "deep.txt"), "deep");
      try {
        FileSystemUtility.CopyDirectory(source, Path.Combine(root, "dst"));
        Assert.Equal("top", File.ReadAllText(Path.Combine(root, "dst", "top.txt")));
        Assert.Equal("deep", File.ReadAllText(Path.Combine(root, "dst", "a", "b", "deep.txt")));
      }
      finally {
        Directory.Delete(root, true);
      }
    }

    [Fact]
    public void PathNamesAndChildren()
    {
      // Only the last dot of the file name counts, so the dot in "dir.x" is ignored.
      Assert.Equal("gz", FileSystemUtility.GetExtension(@"c:\dir.x\file.tar.gz"));
      Assert.Equal("", FileSystemUtility.GetExtension("dir/file"));
      Assert.Equal("file.txt", FileSystemUtility.GetName("/a/b/file.txt"));
      // A trailing separator gives an empty name.
      Assert.Equal("", FileSystemUtility.GetName("/a/b/"));
      Assert.True(FileSystemUtility.IsChild("/srv/app", "/srv/app/bin/"));
      Assert.False(FileSystemUtility.IsChild("/srv/app", "/srv/app2"));
      // IsChild compares whole segments: "/srv/app2" isn't inside "/srv/app", and a path isn't its
      // own child even with a trailing slash.
      Assert.False(FileSystemUtility.IsChild("/srv/app/", "/srv/app"));
    }

    [Fact]
    public void SplitPathAndRelativePath()
    {
      // Both / and \ separate segments, and empty fragments from doubled or trailing separators
      // are dropped.
      Assert.Equal(new[] {"a", "b"}, FileSystemUtility.SplitPathToFragments(@"/a//b\"));
      // Case is ignored (a and A match). From a\b\c it climbs two levels to a and then descends to
      // d\e, joined with backslashes.
      Assert.Equal(@"..\..\d\e", FileSystemUtility.RelativePath(@"a\b\c", "A/d/e"));
    }

    [Fact]
    public void GetSafeGivesDefaultForMissingKeyOrNullDictionary()
    {
      var dictionary = new Dictionary<string, string> {{"k", "v"}};
      Assert.Equal("v", dictionary.GetSafe("k"));
      Assert.Null(dictionary.GetSafe("x"));
      // A null dictionary gives default(int), 0, instead of throwing.
      Assert.Equal(0, ((IDictionary<string, int>) null).GetSafe("k"));
    }

    [Fact]
    public void ProfilerStatisticsRendersTree()
    {
      var root = new ProfilerStatisticsNode("root");
      var page = new ProfilerStatisticsNode("page");
      var render = new ProfilerStatisticsNode("render");
      page.AddChild(render);
      root.AddChild(page);
      // Closing a node records its time. The never-closed "open" node prints "?".
      render.Close(TimeSpan.FromMilliseconds(5));
      page.Close(TimeSpan.FromMilliseconds(12));
      var open = new ProfilerStatisticsNode("open");
      var statistics = new ProfilerStatistics();
      statistics.Nodes.Add(root);
      statistics.Nodes.Add(open);
      var writer = new StringWriter();
      statistics.Render(writer);
      // The root node itself isn't printed: its children appear at the top level, deeper nodes are
      // indented by tabs, and dashed lines frame the list.
      Assert.Equal("-----------\npage : 12 ms\n\trender : 5 ms\nopen : ? ms\n-----------" + writer.NewLine,
        writer.ToString());
    }

    [Fact]
    public void UploadInfoIsKeptInApplicationState()
    {
      var context = new HttpContext(new HttpRequest("a.aspx", "http://localhost/a.aspx", ""),
        new HttpResponse(new StringWriter()));
      var info = new FileUploadInfo {UploadID = "u1", TotalBytes = 100};
      // Set stores the instance itself, so a change made afterwards shows through Get. An unknown
      // or null id gives null.
      FileUploadInfo.Set(context, info);
      info.UploadedBytes = 40;
      Assert.Same(info, FileUploadInfo.Get(context, "u1"));
      Assert.Equal(40, FileUploadInfo.Get(context, "u1").UploadedBytes);
      Assert.Null(FileUploadInfo.Get(context, "other"));
      Assert.Null(FileUploadInfo.Get(context, null));
    }
  }
}
