/*
 * Pairs a resolved target with its router item; Empty is the default value.
 */
namespace Lanlafen.Web.Routing
{
  internal struct RouteResolveResult
  {
    public static RouteResolveResult Empty;

    public object Target;
    public RouterItem RouterItem;
  }
}
