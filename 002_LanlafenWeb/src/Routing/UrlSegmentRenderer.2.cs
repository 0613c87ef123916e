using System;

namespace Lanlafen.Web.Routing
{
  internal class PlainTextUrlRenderer : UrlSegmentRenderer
  {
    public string Text;

    public override void Render(UrlRenderingContext urlRenderingContext)
    {
      // Text is appended as it is, without escaping.
      urlRenderingContext.Writer.Append(Text);
    }
  }

  internal class ParamUrlRenderer : UrlSegmentRenderer
  {
    public Func<object, string> GetValue;

    public override void Render(UrlRenderingContext urlRenderingContext)
    {
      // Without GetValue the segment renders nothing. Otherwise the value comes from the context's
      // CurrentObject.
      if (GetValue!=null) {
        string value = GetValue(urlRenderingContext.CurrentObject);
        urlRenderingContext.Writer.Append(value);
      }
    }
  }
}
