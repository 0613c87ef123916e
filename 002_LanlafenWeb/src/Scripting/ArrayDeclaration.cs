/*
 * Keeps array elements in insertion order, passes each to the expression visitor, and renders them
 * as a JavaScript array literal; elements added after creation still appear.
 */
using System.Collections.Generic;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Renders an array literal; items may still be added after it is created.
  /// </summary>
  public class ArrayDeclaration : JsObject
  {
    private readonly List<JsObject> items = new List<JsObject>();

    public int Count
    {
      get { return items.Count; }
    }

    public void Add(JsObject item)
    {
      items.Add(item);
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      for (int i = 0; i < items.Count; i++)
        items[i].VisitBy(visitor);
    }

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write('[');
      for (int i = 0; i < items.Count; i++) {
        // A comma goes before every element but the first, so three items give [a,b,c].
        if (i != 0)
          writer.WriteComma();
        items[i].RenderExpression(writer);
      }
      writer.Write(']');
    }

    internal ArrayDeclaration(Js js, JsObject[] items)
      : base(js)
    {
      // A null element array leaves the list empty, which renders as [].
      if (items != null)
        this.items.AddRange(items);
    }
  }
}
