/*
 * Delegates that return a route target's parent object, typed and untyped.
 */
namespace Lanlafen.Web.Routing
{
  public delegate object RouteParentTargetGetter<TTarget>(TTarget target);

  public delegate object RouteParentTargetGetter(object target);
}
