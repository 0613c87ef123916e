/*
 * Appends the context's current array parameter value to the output as is.
 */
namespace Lanlafen.Web.Routing
{
  internal class ParamArrayItemUrlRenderer : UrlSegmentRenderer
  {
    public override void Render(UrlRenderingContext urlRenderingContext)
    {
      urlRenderingContext.Writer.Append(urlRenderingContext.ArrayParameterValue);
    }
  }
}
