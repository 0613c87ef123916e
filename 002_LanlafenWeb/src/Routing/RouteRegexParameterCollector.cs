namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Adds the path parameters of each visited node to it, each with a regex group name that is
  /// unique across the whole regex.
  /// </summary>
  internal class RouteRegexParameterCollector : ParsedRouteFormatVisitor
  {
    private int groupCount;
    public RouteRegexNode Node;

    public override void Visit(RouteFormatParameterNode node)
    {
      // A name repeated in one node keeps its first group.
      if (Node.PathParameterNameIndex.ContainsKey(node.ParameterName))
        return;
      var parameter = new RoutePathParameter {
        ParameterName = node.ParameterName,
        RegexGroupName = "p" + groupCount++
      };
      Node.PathParameters.Add(parameter);
      Node.PathParameterNameIndex.Add(parameter.ParameterName, parameter);
    }
  }
}
