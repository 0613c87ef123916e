/*
 * Route format node naming a parameter and a query parameter; VisitBy calls the visitor's overload
 * for this type.
 */
namespace Lanlafen.Web.Routing
{
  internal class RouteFormatQueryParameter : RouteFormatNode
  {
    public string ParameterName;
    public string QueryParameterName;

    public override void VisitBy(ParsedRouteFormatVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
