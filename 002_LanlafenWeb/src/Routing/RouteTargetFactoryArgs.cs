using System.Text.RegularExpressions;

namespace Lanlafen.Web.Routing
{
	/// <summary>
	/// Arguments for a route target factory.
	/// </summary>
	public class RouteTargetFactoryArgs
	{
		internal Match RouteExpressionMatch;
		internal RouteRegexNode Node;
		internal ParsedUrl Url;

		internal RouteTargetFactoryArgs()
		{
		}

		/// <summary>
		/// Only the first query parameter declared with this name in the route format is used, and
		/// only when the path does not define it.
		/// </summary>
		internal string GetQueryParameterValue(string parameterName)
		{
			var parameters = Node.ParsedRouteFormat.Query.Params;
			for (var i = 0; i < parameters.Count; i++) {
				if (parameters[i].ParameterName == parameterName) {
					return Url.Query[parameters[i].QueryParameterName];
				}
			}
			return null;
		}

		/// <summary>
		/// Get the first parameter value or <c>null</c> if not available.
		/// </summary>
		public string GetParameterValue(string parameterName)
		{
			RoutePathParameter pathParameter;
			// Path parameters take precedence over query parameters of the same name.
			if (Node.PathParameterNameIndex.TryGetValue(parameterName, out pathParameter)) {
				var group = RouteExpressionMatch.Groups[pathParameter.RegexGroupName];
				return group.Success ? group.Value : null;
			}
			return GetQueryParameterValue(parameterName);
			
		}

		/// <summary>
		/// Returns all parameter values or an array empty if not available.
		/// </summary>
		public string[] GetParameterValues(string parameterName)
		{
			RoutePathParameter pathParameter;
			if (Node.PathParameterNameIndex.TryGetValue(parameterName, out pathParameter)) {
				// Captures keeps every repetition of the group in match order, not only the last.
				var captures = RouteExpressionMatch.Groups[pathParameter.RegexGroupName].Captures;
				var results = new string[captures.Count];
				for (var i=0; i < captures.Count; i++) {
					results[i] = captures[i].Value;
				}
				return results;
			}
			var result = GetQueryParameterValue(parameterName);
			if (result != null) {
				return new []{result};
			}
			return new string[0];
		}
	}
}
