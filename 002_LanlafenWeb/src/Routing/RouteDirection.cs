/*
 * Which way a route maps: both ways, URL to object, or object to URL.
 */
namespace Lanlafen.Web.Routing
{
  public enum RouteDirection
  {
    Bidirectional,
    UrlToObject,
    ObjectToUrl
  }
}
