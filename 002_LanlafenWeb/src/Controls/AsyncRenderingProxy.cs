using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Renders a control handed to <see cref="UpdateManager.EnsureRendered"/> inside the manager's
  /// always-updated panel, unless the control renders in place anyway.
  /// </summary>
  internal class AsyncRenderingProxy : Control
  {
    private readonly UpdateManager manager;

    public Control InnerControl { get; set; }

    protected override void Render(HtmlTextWriter writer)
    {
      if (manager.IsProxyTargetRendered(this))
        return;
      manager.RenderingProxy = true;
      try {
        InnerControl.RenderControl(writer);
      }
      finally {
        manager.RenderingProxy = false;
      }
    }

    public AsyncRenderingProxy(UpdateManager manager)
    {
      this.manager = manager;
    }
  }
}
