/*
 * Holds a single route collection created once per configuration; the property has no setter.
 */
namespace Lanlafen.Web.Routing
{
  public class RouterConfiguration
  {
    private readonly RouteCollection routes = new RouteCollection();

    public RouteCollection Routes
    {
      get { return routes; }
    }
  }
}
