/*
 * Holds one parameter name from a route format and whether it is an array parameter.
 */
namespace Lanlafen.Web.Routing
{
  internal class RouteItemParameterInfo
  {
    public string ParameterName;

    public bool InArray;
  }
}
