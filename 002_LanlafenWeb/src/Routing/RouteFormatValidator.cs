using System;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Validates a parsed format.
  /// </summary>
  internal class RouteFormatValidator : ParsedRouteFormatVisitor
  {
    /// <summary>
    /// Parameters counted in the current repeating group; -1 outside any.
    /// </summary>
    private int groupingConstructsParameterValidator = -1;

    public override void Visit(RouteFormatBracketsNode node)
    {
      switch (node.Option) {
        case RouteFormatBracketsOption.ZeroOrMore:
        case RouteFormatBracketsOption.OneOrMore:
          // Each repeating group starts its own count. The outer count is restored on exit, so
          // nested groups do not affect it.
          int prevGroupingConstructsParameterValidator = groupingConstructsParameterValidator;
          groupingConstructsParameterValidator = 0;
          base.Visit(node);
          groupingConstructsParameterValidator = prevGroupingConstructsParameterValidator;
          break;
        default:
          base.Visit(node);
          break;
      }
    }

    public override void Visit(RouteFormatParameterNode node)
    {
      if (groupingConstructsParameterValidator == 1) {
        throw new InvalidOperationException("Grouping constructs '(...)+' and (...)* should not contain more than one parameter.");
      }
      if (groupingConstructsParameterValidator >= 0)
        groupingConstructsParameterValidator++;
      base.Visit(node);
    }
  }
}
