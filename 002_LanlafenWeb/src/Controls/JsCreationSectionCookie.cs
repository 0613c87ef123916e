/*
 * Marks a position: a creation section and an index among its script items.
 */
namespace Lanlafen.Web.Controls
{
  public struct JsCreationSectionCookie
  {
    internal int ScriptSectionItemIndex;
    internal JsCreationSection Section;
  }
}
