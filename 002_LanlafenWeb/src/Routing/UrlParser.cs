using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Lanlafen.Web.Routing
{
  internal class UrlParser
  {
    /// <summary>
    /// Clears redundant slashes by default.
    /// </summary>
    public static ParsedUrl ParseUrl(string url)
    {
      return ParseUrl(url, true);
    }

    public static ParsedUrl ParseUrl(string url, bool clearRedundantSlashes)
    {
      // Example: "//a\b//c/?X=1&y=%20" gives the path "a/b/c" and the query {x: "1", y: " "}.
      ParserInputString s = new ParserInputString(0, url);
      string path = ReadPath(s, clearRedundantSlashes);
      HybridDictionary parameters = null;
      // ReadPath has consumed the '?', so the rest is name=value pairs. parameters stays null when
      // there are none.
      while (s.index<url.Length) {
        string parameterName = ReadParameterName(s);
        if (string.IsNullOrEmpty(parameterName)) {
          ReadParameterValue(s);
          continue;
        }
        string parameterValue = ReadParameterValue(s);
        if (parameters==null)
          parameters = new HybridDictionary();
        // Names are lowercased, so a repeated name in any case keeps the last value.
        parameters[parameterName.ToLowerInvariant()] = parameterValue;
      }
      return new ParsedUrl() {Path = path, Query = new ParsedQuery(parameters)};
    }

    private static string ReadPath(ParserInputString s, bool clearRedundantSlashes)
    {
      char? current;
      // Leading and trailing slashes are dropped, runs of slashes collapse to one '/', and '\'
      // counts as '/'.
      if (clearRedundantSlashes) {
        bool needslash = false;
        StringBuilder res = new StringBuilder();
        while ((current = s.MoveNext())!=null && current !='?') {
          if (current == '/' || current=='\\') {
            if (res.Length!=0)
              needslash = true;
          } else {
            if (needslash) {
              res.Append('/');
              needslash = false;
            }
            res.Append(current.Value);
          }
        }
        return res.ToString();
      }
      else {
        // The path is copied verbatim up to '?'.
        StringBuilder res = new StringBuilder();
        while ((current = s.MoveNext())!=null && current!='?') {
          res.Append(current.Value);
        }
        return res.ToString();
      }
    }

    private static string ReadParameterName(ParserInputString s)
    {
      StringBuilder name = new StringBuilder();
      char? current;
      while ((current = s.MoveNext())!=null && current!='=' && current!='&') {
        name.Append(current.Value);
      }
      // A name without a value leaves its '&' to be read as the end of an empty value.
      if (current=='&')
        s.MovePrev();
      // Decoding happens after splitting, so an encoded '=' or '&' stays inside the name or value.
      return HttpUtility.UrlDecode(name.ToString());
    }

    private static string ReadParameterValue(ParserInputString s)
    {
      StringBuilder name = new StringBuilder();
      char? current;
      while ((current = s.MoveNext())!= null && current!='&') {
        name.Append(current.Value);
      }
      return HttpUtility.UrlDecode(name.ToString());
    }

  }
}
