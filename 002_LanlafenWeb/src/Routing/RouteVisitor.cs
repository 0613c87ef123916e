/*
 * Default visitor walks the route tree depth-first, visiting each child route in order; an
 * override calling base keeps descending.
 */
namespace Lanlafen.Web.Routing
{
  public class RouteVisitor
  {
    public virtual void Visit<TTarget>(Route<TTarget> route)
    {
      for (int i = 0, count = route.ChildRoutes.Count; i < count; i++)
        route.ChildRoutes[i].VisitBy(this);
    }

    public virtual void Visit(Route route)
    {
      for (int i = 0, count = route.ChildRoutes.Count; i < count; i++)
        route.ChildRoutes[i].VisitBy(this);
    }
  }
}
