/*
 * Turns a list of router items into route regexes and matches URLs against them in list order. The
 * first regex whose Resolve returns non-null wins, so earlier routes take precedence over later
 * ones.
 */
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  internal class RouteUrlResolver
  {
    public List<RouteRegex> RouteExpressions = new List<RouteRegex>();

    public static RouteUrlResolver Create(List<RouterItem> routes)
    {
      var resolver = new RouteUrlResolver();
      for (int i = 0, count = routes.Count; i < count; i++) {
        RouteRegex routeRegex = RouteRegex.Create(routes[i]);
        // Items for which RouteRegex.Create returns null are skipped and can never match.
        if (routeRegex != null)
          resolver.RouteExpressions.Add(routeRegex);
      }
      return resolver;
    }

    public object Resolve(string url)
    {
      ResolvedRoute resolvedRoute;
      if (Resolve(url, out resolvedRoute))
        return resolvedRoute.Path[resolvedRoute.Path.Length - 1].Target;
      return null;
    }

    public bool Resolve(string url, out ResolvedRoute result)
    {
      // A null URL matches nothing; otherwise the URL is parsed once and that result is offered to
      // each regex.
      if (url != null) {
        ParsedUrl parsedUrl = UrlParser.ParseUrl(url);
        for (int i = 0, count = RouteExpressions.Count; i < count; i++) {
          result = RouteExpressions[i].Resolve(parsedUrl);
          if (result != null)
            return true;
        }
      }
      result = null;
      return false;
    }
  }
}
