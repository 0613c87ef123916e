/*
 * Appends its fixed Text unchanged to the URL being written.
 */
namespace Lanlafen.Web.Routing
{
  internal class PlainTextUrlRenderer : UrlSegmentRenderer
  {
    public string Text;

    public override void Render(UrlRenderingContext urlRenderingContext)
    {
      urlRenderingContext.Writer.Append(Text);
    }
  }
}
