namespace Lanlafen.Web.Routing
{
  ///<summary>
  /// Represents a static route resolve result.
  ///</summary>
  public struct ResolvedRouteItem
  {
    ///<summary>
    /// Routed target.
    ///</summary>
    public object Target;

    ///<summary>
    /// Route.
    ///</summary>
    public RouteBase Route;

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public ResolvedRouteItem(object target, RouteBase route)
    {
      // Fields are public; a default instance has both null.
      Target = target;
      Route = route;
    }
  }
}
