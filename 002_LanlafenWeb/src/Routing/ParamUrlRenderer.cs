/*
 * Appends to the rendering context's writer the string GetValue returns for the current object,
 * and writes nothing when GetValue is unset.
 */
using System;

namespace Lanlafen.Web.Routing
{
  internal class ParamUrlRenderer : UrlSegmentRenderer
  {
    public Func<object, string> GetValue;

    public override void Render(UrlRenderingContext urlRenderingContext)
    {
      if (GetValue!=null) {
        string value = GetValue(urlRenderingContext.CurrentObject);
        urlRenderingContext.Writer.Append(value);
      }
    }
  }
}
