/*
 * A parsed {name} parameter of a route format, holding the text between its braces.
 */
namespace Lanlafen.Web.Routing
{
  internal class RouteFormatParameterNode : RouteFormatNode
  {
    public string ParameterName;

    public override void VisitBy(ParsedRouteFormatVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
