namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Describes how to get URL parameters from target.
  /// </summary>
  /// <typeparam name="TTarget">The target type.</typeparam>
  public class UrlFactoryConfiguration<TTarget>
  {
    /// <summary>
    /// Gets the method used to get children targets from this target.
    /// </summary>
    public RouteChildTargetGetter<TTarget> GetChildTarget { get; set; }

    /// <summary>
    /// Gets the method used to get parent target from this target.
    /// </summary>
    public RouteParentTargetGetter<TTarget> GetParentTarget { get; set; }

    /// <summary>
    /// An array of routing URL parameter value getters.
    /// </summary>
    public RouteUrlParameterGetter<TTarget>[] ParameterGetters { get; set; }
  }
}
