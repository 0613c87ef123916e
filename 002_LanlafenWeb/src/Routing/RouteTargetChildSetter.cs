/*
 * Delegates that attach a child object to a route target, typed and untyped.
 */
namespace Lanlafen.Web.Routing
{
  public delegate void RouteTargetChildSetter<TTarget>(TTarget target, object child);

  public delegate void RouteTargetChildSetter(object target, object child);
}
