/*
 * A route format node holding child nodes in order; visitors get the sequence itself, not each
 * child.
 */
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  internal class RouteFormatNodeSequence : RouteFormatNode
  {
    public override void VisitBy(ParsedRouteFormatVisitor visitor)
    {
      visitor.Visit(this);
    }

    public List<RouteFormatNode> Nodes = new List<RouteFormatNode>();
  }
}
