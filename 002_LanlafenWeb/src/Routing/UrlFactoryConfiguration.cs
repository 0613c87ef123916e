namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Describes how to get URL parameters from target.
  /// </summary>
  public class UrlFactoryConfiguration
  {
    /// <summary>
    /// Gets the method used to get children targets from this target.
    /// </summary>
    public RouteChildTargetGetter GetChildTarget { get; set; }

    /// <summary>
    /// Gets the method used to get parent target from this target.
    /// </summary>
    public RouteParentTargetGetter GetParentTarget { get; set; }

    /// <summary>
    /// An array of routing URL parameter value getters.
    /// </summary>
    public RouteUrlParameterGetter[] ParameterGetters { get; set; }
  }
}
