using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// The compiled form of one route: its parsed format, its delegates and its child items.
  /// </summary>
  internal class RouterItem
  {
    public Type TargetType;
    public RouteBase SourceRoute;
    public ParsedRouteFormat RouteFormat;
    public bool Complete;
    public TargetFactoryConfiguration TargetFactoryConfiguration;
    public UrlFactoryConfiguration UrlFactoryConfiguration;
    public List<RouterItem> Items = new List<RouterItem>();
  }
}
