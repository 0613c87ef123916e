using System.Web;
using System.Web.UI;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// NOTE: Please always use <see cref="IProperty.Render"/> method instead.
  /// Overloaded version are here to make inherited classes simpler.
  /// </summary>
  public abstract class Property<TValue> : IProperty
  {
    public abstract void Render(PropertyRenderArgs<TValue> args);
    public abstract TValue Merge(TValue ownValue, TValue containerValue);

    /// <summary>
    /// The untyped IProperty members cast their arguments to TValue and forward them to the typed
    /// abstract members. Values of another type throw InvalidCastException.
    /// </summary>
    public object Merge(object ownValue, object containerValue)
    {
      return Merge((TValue)ownValue, (TValue)containerValue);
    }

    public void Render(Js js, object value, JsonDeclaration targetConfig)
    {
      Render(new PropertyRenderArgs<TValue>() {
        Js = js,
        TargetConfig = targetConfig,
        Value = (TValue)value
      });
    }
  }
}
