/*
 * Resolves a named script to its URL using the given JsManager.
 */
namespace Lanlafen.Web.Controls
{
  public interface INamedScriptUrlResolver
  {
    string GetUrl(string scriptName, JsManager jsManager);
  }
}
