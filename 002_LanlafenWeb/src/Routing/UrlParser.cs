/*
 * Splits a URL into a path and lowercased query parameters, reading it one character at a time
 * through a ParserInputString shared by the read methods, so each one picks up where the last
 * stopped. The path runs to the first '?' and is not URL-decoded, while names and values are
 * decoded with HttpUtility.UrlDecode.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Lanlafen.Web.Routing
{
  internal class UrlParser
  {
    public static ParsedUrl ParseUrl(string url)
    {
      return ParseUrl(url, true);
    }

    public static ParsedUrl ParseUrl(string url, bool clearRedundantSlashes)
    {
      ParserInputString input = new ParserInputString(0, url);
      string path = ReadPath(input, clearRedundantSlashes);
      HybridDictionary parameters = null;
      while (input.index<url.Length) {
        string parameterName = ReadParameterName(input);
        // A pair with an empty name, such as "=x", is read and dropped.
        if (string.IsNullOrEmpty(parameterName)) {
          ReadParameterValue(input);
          continue;
        }
        string parameterValue = ReadParameterValue(input);
        if (parameters==null)
          parameters = new HybridDictionary();
        // Names are lowercased, so a later "A=2" replaces an earlier "a=1"; with no named pair at
        // all, ParsedQuery gets null.
        parameters[parameterName.ToLowerInvariant()] = parameterValue;
      }
      return new ParsedUrl() {Path = path, Query = new ParsedQuery(parameters)};
    }

    private static string ReadPath(ParserInputString input, bool clearRedundantSlashes)
    {
      char? current;
      // Leading and trailing separators are dropped and each run of '/' or '\' becomes one '/', so
      // "//a\b//?x=1" gives "a/b".
      if (clearRedundantSlashes) {
        bool needSlash = false;
        StringBuilder res = new StringBuilder();
        while ((current = input.MoveNext())!=null && current !='?') {
          if (current == '/' || current=='\\') {
            if (res.Length!=0)
              needSlash = true;
          } else {
            if (needSlash) {
              res.Append('/');
              needSlash = false;
            }
            res.Append(current.Value);
          }
        }
        return res.ToString();
      }
      else {
        StringBuilder res = new StringBuilder();
        while ((current = input.MoveNext())!=null && current!='?') {
          res.Append(current.Value);
        }
        return res.ToString();
      }
    }

    private static string ReadParameterName(ParserInputString input)
    {
      StringBuilder name = new StringBuilder();
      char? current;
      while ((current = input.MoveNext())!=null && current!='=' && current!='&') {
        name.Append(current.Value);
      }
      // A name without a value leaves its '&' to be read as the end of an empty value.
      if (current=='&')
        input.MovePrev();
      return HttpUtility.UrlDecode(name.ToString());
    }

    private static string ReadParameterValue(ParserInputString input)
    {
      StringBuilder value = new StringBuilder();
      char? current;
      while ((current = input.MoveNext())!= null && current!='&') {
        value.Append(current.Value);
      }
      return HttpUtility.UrlDecode(value.ToString());
    }

  }
}
