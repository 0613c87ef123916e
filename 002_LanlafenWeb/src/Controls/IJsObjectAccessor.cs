/*
 * Exposes a script object and adds it to an array declaration.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  public interface IJsObjectAccessor
  {
    JsObject GetInstance();
    void AddTo(ArrayDeclaration array);
  }
}
