/*
 * Collection of RouteBase items, used for each route's child routes.
 */
using Lanlafen.Utilities;

namespace Lanlafen.Web.Routing
{
  public class RouteCollection : Collection<RouteBase>
  {
  }
}
