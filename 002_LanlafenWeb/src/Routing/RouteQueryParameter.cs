/*
 * Holds two names for one query parameter; it has no behavior.
 */
namespace Lanlafen.Web.Routing
{
	internal class RouteQueryParameter
	{
		public string UrlParameterName;
		public string ParameterName;
	}
}
