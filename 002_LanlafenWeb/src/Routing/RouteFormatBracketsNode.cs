/*
 * A parsed parenthesised group of a route format; Option holds its repeat suffix and InnerNode its
 * contents.
 */
namespace Lanlafen.Web.Routing
{
  internal class RouteFormatBracketsNode : RouteFormatNode
  {
    public RouteFormatBracketsOption Option;
    public RouteFormatNode InnerNode;

    public override void VisitBy(ParsedRouteFormatVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
