using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Resolves URLs into targets and renders the URLs of targets, by the routes of a
  /// <see cref="RouterConfiguration"/>.
  /// </summary>
  public class Router
  {
    internal readonly List<RouterItem> Items = new List<RouterItem>();
    private readonly RouteUrlResolver urlResolver;
    private readonly UrlRenderer urlRenderer;

    /// <summary>
    /// Gets the target of the deepest route that the URL matches, or <see langword="null"/>.
    /// </summary>
    public object Resolve(string url)
    {
      return urlResolver.Resolve(url);
    }

    /// <summary>
    /// Resolves the URL into the chain of its targets, root first.
    /// </summary>
    public bool Resolve(string url, out ResolvedRoute route)
    {
      return urlResolver.Resolve(url, out route);
    }

    public string GetUrl(object target)
    {
      return urlRenderer.GetUrl(target);
    }

    public Router(RouterConfiguration configuration)
    {
      var visitor = new RouterItemFactoryVisitor {Router = this};
      for (int i = 0, count = configuration.Routes.Count; i < count; i++)
        configuration.Routes[i].VisitBy(visitor);
      urlResolver = RouteUrlResolver.Create(Items);
      urlRenderer = UrlRenderer.Create(Items);
    }
  }
}
