/*
 * Exposes a control's client ID and the script object that stands for it.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  public interface IJsObject
  {
    string ClientID { get; }

    JsObject GetJsObjectBase();
  }
}
