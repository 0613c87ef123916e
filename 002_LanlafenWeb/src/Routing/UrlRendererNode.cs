/*
 * Data node tying a router item to its parent node, a constructor delegate, its parsed format, and
 * renderers for its path segments and query parameters.
 */
using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  internal class UrlRendererNode
  {
    public UrlRendererNode Parent;

    public Func<object> Constructor;

    public ParsedRouteFormat ParsedRouteFormat;

    public RouterItem Route;

    public List<UrlSegmentRenderer> PathRenderers = new List<UrlSegmentRenderer>();

    public List<QueryParameterRenderer> QueryRenderers = new List<QueryParameterRenderer>();
  }
}
