using System;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Forward-only cursor over a route format, a URL or JSON text; the Move methods never throw past either end
  /// and return null instead.
  /// </summary>
  internal class ParserInputString
  {
    internal int index; 
    internal readonly string value;

    public void MoveToEnd()
    {
      index = value.Length;
    }

    /// <summary>
    /// Skips whitespace and consumes it, so on null the index already sits at the end.
    /// </summary>
    internal char? GetNextNonEmptyChar()
    {
      while (value.Length > index) {
        var c = value[index++];
        if (!char.IsWhiteSpace(c))
          return c;
      }
      return null;
    }

    internal char? MoveNext()
    {
      if (value.Length > index) {
        return value[index++];
      }
      return null;
    }

    /// <summary>
    /// Returns null without moving when fewer than count characters remain, e.g. index 5 of length
    /// 6 with count 2.
    /// </summary>
    internal string MoveNext(int count)
    {
      if (value.Length >= index + count) {
        var result = value.Substring(index, count);
        index += count;
        return result;
      }
      return null;
    }

    internal void MovePrev()
    {
      if (index > 0)
        index--;
    }

    /// <summary>
    /// Stops at zero, so stepping back further than the index is clamped.
    /// </summary>
    internal void MovePrev(int count)
    {
      while (index > 0 && count>0) {
        index--;
        count--;
      }
    }

    public ParserInputString(int index, string value)
    {
      this.index = index;
      this.value = value;
    }
  }
}
