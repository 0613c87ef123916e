/*
 * Walks a parsed route format and throws when one repeating group holds more than one path
 * parameter; query parameters are not counted.
 */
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
    private int groupParameterCount = -1;

    public override void Visit(RouteFormatBracketsNode node)
    {
      switch (node.Option) {
        case RouteFormatBracketsOption.ZeroOrMore:
        case RouteFormatBracketsOption.OneOrMore:
          // A nested group counts from zero on its own, so its parameters never add to the
          // enclosing group's count.
          int outerGroupParameterCount = groupParameterCount;
          groupParameterCount = 0;
          base.Visit(node);
          groupParameterCount = outerGroupParameterCount;
          break;
        default:
          base.Visit(node);
          break;
      }
    }

    public override void Visit(RouteFormatParameterNode node)
    {
      // The check comes before counting: in (a/b)+ the first parameter raises 0 to 1, and the
      // second finds 1 and throws. Outside groups the count stays -1.
      if (groupParameterCount == 1) {
        throw new InvalidOperationException("Grouping constructs '(...)+' and (...)* should not contain more than one parameter.");
      }
      if (groupParameterCount >= 0)
        groupParameterCount++;
      base.Visit(node);
    }
  }
}
