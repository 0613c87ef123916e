/*
 * Pairs a route parameter name with a regex group name.
 */
namespace Lanlafen.Web.Routing
{
  internal class RouteRegexNodeParameter
  {
    public string ParameterName;
    public string RegexGroupName;
  }
}
