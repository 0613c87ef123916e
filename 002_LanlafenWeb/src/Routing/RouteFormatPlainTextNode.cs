/*
 * Leaf node holding literal route text; it dispatches to the visitor's plain-text overload.
 */
namespace Lanlafen.Web.Routing
{
  internal class RouteFormatPlainTextNode : RouteFormatNode
  {
    public string Text;

    public override void VisitBy(ParsedRouteFormatVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
