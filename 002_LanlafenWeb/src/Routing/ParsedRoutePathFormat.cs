/*
 * Holds a parsed route path: the parent and child route parameter names and the format tree body.
 */
using Lanlafen.Utilities;

namespace Lanlafen.Web.Routing
{
  internal class ParsedRoutePathFormat
  {
    public string ParentRouteParameter;
    public string ChildRouteParameter;
    public RouteFormatNode Body;

    /// <summary>
    /// True only when the body is a plain-text node with null or empty text; a null body or any
    /// other node type is not empty.
    /// </summary>
    public bool IsEmpty {
      get {
        var plainText = Body as RouteFormatPlainTextNode;
        if (plainText!=null && string.IsNullOrEmpty(plainText.Text))
          return true;
        return false;
      }
    }
  }
}
