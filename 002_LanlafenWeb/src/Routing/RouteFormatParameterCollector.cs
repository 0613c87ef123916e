/*
 * Walks a parsed route format and records every path and query parameter in visit order, flagging
 * those met inside a repeating group.
 */
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  internal class RouteFormatParameterCollector : ParsedRouteFormatVisitor
  {
    public List<RouteItemParameterInfo> Parameters = new List<RouteItemParameterInfo>();
    public bool VisitingArray;

    public override void Visit(RouteFormatQueryParameter node)
    {
      Parameters.Add(new RouteItemParameterInfo() {InArray = VisitingArray, ParameterName = node.ParameterName});
    }

    public override void Visit(RouteFormatBracketsNode node)
    {
      switch (node.Option) {
        case RouteFormatBracketsOption.OneOrMore:
        case RouteFormatBracketsOption.ZeroOrMore:
          // Saving and restoring the flag handles nesting: leaving an inner group inside an outer
          // one keeps the flag true, and leaving the outermost group sets it back to false.
          bool prevVisitingArray = VisitingArray;
          VisitingArray = true;
          base.Visit(node);
          VisitingArray = prevVisitingArray;
          break;
        default:
          base.Visit(node);
          break;
      }
    }

    public override void Visit(RouteFormatParameterNode node)
    {
      Parameters.Add(new RouteItemParameterInfo() {InArray = VisitingArray, ParameterName = node.ParameterName});
    }
  }
}
