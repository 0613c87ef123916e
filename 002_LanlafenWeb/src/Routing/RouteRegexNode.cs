using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Plain data holder. The lists and the index are created empty with each instance.
  /// PathParameterNameIndex is a by-name lookup over the parameters in PathParameters.
  /// </summary>
  internal class RouteRegexNode
  {
    public string RegexGroupName;
    public RouterItem RouterItem;

    /// <summary>
    /// Parent regular expression node.
    /// </summary>
    public RouteRegexNode Parent;

    /// <summary>
    /// Source parsed route format.
    /// </summary>
    public ParsedRouteFormat ParsedRouteFormat;

    /// <summary>
    /// Nested child nodes.
    /// </summary>
    public List<RouteRegexNode> ChildNodes = new List<RouteRegexNode>();

    /// <summary>
    /// Path parameters of this node.
    /// </summary>
    public List<RoutePathParameter> PathParameters = new List<RoutePathParameter>();

    /// <summary>
    /// Contains the index of path parameters, where key is the name of parameter, and value is it's object.
    /// </summary>
    public Dictionary<string, RoutePathParameter> PathParameterNameIndex = new Dictionary<string, RoutePathParameter>();
  }
}
