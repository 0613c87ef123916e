/*
 * Delegates that return a route target's child object, in typed and untyped forms.
 */
namespace Lanlafen.Web.Routing
{
  public delegate object RouteChildTargetGetter<TTarget>(TTarget target);

  public delegate object RouteChildTargetGetter(object target);
}
