/*
 * Holds a router item, its parsed format and the URL renderers built for it.
 */
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  internal class UrlGeneratorNode
  {
    public ParsedRouteFormat ParsedRouteFormat;
    public RouterItem Route;
    public List<UrlRenderer> Renderers = new List<UrlRenderer>();
  }
}
