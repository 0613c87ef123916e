/*
 * Renders child segment renderers into a shared context, either once or once per value GetValues
 * yields for the context's current object, exposing each value through ArrayParameterValue while
 * the children render.
 */
using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Renders the nested formatters once for each value of an array parameter.
  /// </summary>
  internal class ParamArrayUrlRenderer : UrlSegmentRenderer
  {
    public Func<object, IEnumerable<string>> GetValues;
    public List<UrlSegmentRenderer> Formatters;

    /// <inheritdoc/>
    public override void Render(UrlRenderingContext urlRenderingContext)
    {
      if (GetValues==null) {
        RenderFormatters(urlRenderingContext);
        return;
      }

      // The outer value is saved and restored so an enclosing array renderer keeps its own value;
      // an empty sequence renders nothing.
      string previousValue = urlRenderingContext.ArrayParameterValue;
      IEnumerable<string> values = GetValues(urlRenderingContext.CurrentObject);
      foreach (string value in values) {
        urlRenderingContext.ArrayParameterValue = value;
        RenderFormatters(urlRenderingContext);
      }
      urlRenderingContext.ArrayParameterValue = previousValue;
    }

    private void RenderFormatters(UrlRenderingContext urlRenderingContext)
    {
      for (int i = 0, count = Formatters.Count; i < count; i++)
        Formatters[i].Render(urlRenderingContext);
    }
  }
}
