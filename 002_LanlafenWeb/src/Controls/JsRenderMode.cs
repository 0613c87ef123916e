/*
 * Choice between inline and referenced rendering of script.
 */
namespace Lanlafen.Web.Controls
{
  public enum JsRenderMode
  {
    Inline,
    Reference
  }
}
