/*
 * Holds parsed query parameters and looks them up by lower-cased name; a null dictionary makes
 * every lookup return null.
 */
using System.Collections.Specialized;

namespace Lanlafen.Web.Routing 
{
  internal class ParsedQuery
  {
    public readonly HybridDictionary Params;

    public string this[string parameter]
    {
      get { return Params==null ? null : (string) Params[parameter.ToLowerInvariant()]; }
    }

    public ParsedQuery(HybridDictionary @params)
    {
      Params = @params;
    }
  }
}
