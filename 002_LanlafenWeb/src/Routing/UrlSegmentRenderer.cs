namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Base class for renderers of URL segments.
  /// </summary>
  internal abstract class UrlSegmentRenderer
  {
    /// <summary>
    /// Renders the segment into the specified context.
    /// </summary>
    /// <param name="urlRenderingContext">The URL rendering context.</param>
    public abstract void Render(UrlRenderingContext urlRenderingContext);
  }
}
