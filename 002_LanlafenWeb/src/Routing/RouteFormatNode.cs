/*
 * Base of parsed route-format nodes; each node dispatches itself to the visitor's matching
 * overload.
 */
namespace Lanlafen.Web.Routing
{
  internal abstract class RouteFormatNode
  {
    public abstract void VisitBy(ParsedRouteFormatVisitor visitor);
  }
}
