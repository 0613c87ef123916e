/*
 * Untyped property contract: render a value into a config, and combine own and container values.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  public interface IProperty
  {
    void Render(Js js, object value, JsonDeclaration targetConfig);

    object Merge(object ownValue, object containerValue);
  }
}
