using System.Collections.Generic;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A property written as a JavaScript array of constants.
  /// </summary>
  public class ArrayProperty<T> : Property<List<T>>
  {
    public string PropertyName { get; set; }

    public override void Render(PropertyRenderArgs<List<T>> args)
    {
      var items = new JsObject[args.Value.Count];
      for (int i = 0; i < items.Length; i++)
        items[i] = args.Js.Const(args.Value[i]);
      args.TargetConfig.Add(PropertyName, args.Js.Array(items));
    }

    /// <summary>
    /// Own items come first, then the container's, as for <see cref="ControlCollectionProperty"/>.
    /// </summary>
    public override List<T> Merge(List<T> ownValue, List<T> containerValue)
    {
      var result = new List<T>(ownValue);
      result.AddRange(containerValue);
      return result;
    }
  }
}
