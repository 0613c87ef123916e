namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Binds a route parameter to a regular expression group.
  /// </summary>
  internal class RoutePathParameter
  {
    /// <summary>
    /// Ties a route parameter name to the regex group that captures its value.
    /// </summary>
    public string ParameterName;
    public string RegexGroupName;
  }
}
