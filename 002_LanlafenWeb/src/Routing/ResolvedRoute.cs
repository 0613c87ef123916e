using System.Web.Routing;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Represents the information about the resolved route
  /// </summary>
  public class ResolvedRoute
  {
    /// <summary>
    /// The route path.
    /// </summary>
    public readonly ResolvedRouteItem[] Path;
  
    /// <summary>
    /// Constructor of the class
    /// </summary>
    /// /// <param name="path">A path of the resolved route</param>
    public ResolvedRoute(ResolvedRouteItem[] path)
    {
      // The array is stored by reference, so later changes by the caller show through Path.
      Path = path;
    }
  }
}
