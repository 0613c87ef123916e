/*
 * Arguments for a property renderer: the Js helper, the value, and the target config.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  public struct PropertyRenderArgs<TPropertyValue>
  {
    public Js Js;
    public TPropertyValue Value;
    public JsonDeclaration TargetConfig;
  }
}
