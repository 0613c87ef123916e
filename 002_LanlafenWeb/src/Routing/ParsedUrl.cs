/*
 * Holds a URL split into its path and parsed query.
 */
namespace Lanlafen.Web.Routing
{
  internal class ParsedUrl
  {
    public string Path;
    public ParsedQuery Query;
  }
}
