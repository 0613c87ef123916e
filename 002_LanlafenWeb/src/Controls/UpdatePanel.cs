/*
 * Replaces the standard UpdatePanel rendering when the page's UpdateManager is rendering a proxy.
 * In that case it writes only the children, inside a bare div (block mode) or span whose id is the
 * ClientID. In all other cases it uses base rendering. New panels start in conditional update
 * mode.
 */
using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  public class UpdatePanel : System.Web.UI.UpdatePanel
  {
    protected override void Render(HtmlTextWriter writer)
    {
      UpdateManager updateManager = UpdateManager.GetCurrent(Page);
      if (updateManager != null && updateManager.RenderingProxy) {
        if (RenderMode == UpdatePanelRenderMode.Block) {
          writer.Write("<div id='{0}'>", ClientID);
          base.RenderChildren(writer);
          writer.Write("</div>");
        }
        else {
          writer.Write("<span id='{0}'>", ClientID);
          base.RenderChildren(writer);
          writer.Write("</span>");
        }
      }
      else
        base.Render(writer);
    }

    public UpdatePanel()
    {
      UpdateMode = UpdatePanelUpdateMode.Conditional;
    }
  }
}
