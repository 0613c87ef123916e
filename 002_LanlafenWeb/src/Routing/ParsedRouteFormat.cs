/*
 * Holds a parsed route as a path part plus a list of query parameters, so that a visitor can walk
 * both parts.
 */
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  internal class ParsedRouteQueryFormat
  {
    public List<RouteFormatQueryParameter> Params = new List<RouteFormatQueryParameter>();
  }

  internal class ParsedRouteFormat
  {
    public ParsedRoutePathFormat Path;
    public ParsedRouteQueryFormat Query;

    /// <summary>
    /// Visits the path body first, then each query parameter in list order; Path and Query must
    /// both be set beforehand, or the call throws NullReferenceException.
    /// </summary>
    public void VisitBy(ParsedRouteFormatVisitor visitor)
    {
      Path.Body.VisitBy(visitor);
      for (int i = 0, n = Query.Params.Count; i < n; i++)
        Query.Params[i].VisitBy(visitor);
    }
  }
}
