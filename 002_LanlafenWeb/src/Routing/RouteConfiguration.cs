/*
 * Separate collection type of RouteBase items, adding no members.
 */
using Lanlafen.Utilities;

namespace Lanlafen.Web.Routing
{
  public class RouteConfiguration : Collection<RouteBase>
  {
  }
}
