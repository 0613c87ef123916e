using System;
using System.Collections;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Parses route formats into their path and query parts.
  /// </summary>
  internal class RouteFormatParser
  {
    /// <summary>
    /// Parses the specified route format.
    /// </summary>
    /// <param name="routeFormat">The route format to parse.</param>
    /// <returns>The parsed route format.</returns>
    public static ParsedRouteFormat Parse(string routeFormat)
    {
      ParsedUrl url = UrlParser.ParseUrl(routeFormat, false);

      RouteFormatPathParser pathParser = new RouteFormatPathParser();
      // The path is parsed from offset 0 of the path part alone; the query part is handled below.
      pathParser.Input = new ParserInputString(0, url.Path);
      ParsedRoutePathFormat pathFormat = new ParsedRoutePathFormat();
      pathParser.Output = pathFormat;
      pathParser.Parse();
      pathFormat.Body.VisitBy(new RouteFormatValidator());

      ParsedRouteQueryFormat queryFormat = new ParsedRouteQueryFormat();
      if (url.Query.Params!=null) {
        foreach (DictionaryEntry entry in url.Query.Params) {
          string queryParameterName = (string) entry.Key;
          // Each query value must be a braced name: '?page={p}' binds query parameter 'page' to
          // route parameter 'p'. Any other value throws.
          string parameterName = ParseParameterName((string) entry.Value);
          if (parameterName==null)
            throw new InvalidOperationException(string.Format(
              "Invalid parameter format '{0}' at {1}", entry.Value, routeFormat));
          queryFormat.Params.Add(new RouteFormatQueryParameter {
            ParameterName = parameterName,
            QueryParameterName = queryParameterName
          });
        }
      }

      return new ParsedRouteFormat {Path = pathFormat, Query = queryFormat};
    }

    /// <summary>
    /// Extracts the parameter name from its braced form.
    /// </summary>
    /// <param name="formatedParameterName">The parameter name enclosed in braces.</param>
    /// <returns>The parameter name, or <see langword="null"/> if the format is invalid.</returns>
    public static string ParseParameterName(string formatedParameterName)
    {
      // At least three characters are required, so '{}' is rejected while '{x}' yields 'x'. Only
      // the outer braces are removed; the name is not trimmed.
      if (formatedParameterName==null || formatedParameterName.Length < 3)
        return null;
      if (formatedParameterName[0]=='{' && formatedParameterName[formatedParameterName.Length - 1]=='}')
        return formatedParameterName.Substring(1, formatedParameterName.Length - 2);
      return null;
    }
  }
}
