using System.Web.UI;
using Lanlafen.Web;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Contains reference to external javascript file.
  /// </summary>
  public class ScriptReferenceControl : Control
  {
    /// <summary>
    /// Gets or sets the URL of the referenced javascript file.
    /// </summary>
    public string ScriptUrl { get; set; }

    protected override void Render(HtmlTextWriter writer)
    {
      // ResolveUrl turns an app-relative path such as "~/x.js" into a path from the site root. The
      // URL is written without HTML encoding.
      writer.Write("<script src=\"{0}\" type=\"text/javascript\"></script>\n",
        Page.ResolveUrl(ScriptUrl));
    }
  }
}
