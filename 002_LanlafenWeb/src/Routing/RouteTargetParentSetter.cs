/*
 * Delegates that attach a parent object to a route target, typed and untyped.
 */
namespace Lanlafen.Web.Routing
{
  public delegate void RouteTargetParentSetter<TTarget>(TTarget target, object parent);

  public delegate void RouteTargetParentSetter(object target, object parent);
}
