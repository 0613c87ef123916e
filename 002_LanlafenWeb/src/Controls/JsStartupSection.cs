using System;
using System.Collections.Generic;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// JScript section that is executed first.
  /// </summary>
  public class JsStartupSection : JavaScriptSectionBase
  {
    private readonly List<IJsSectionRenderer<JsStartupSection>> renderers =
      new List<IJsSectionRenderer<JsStartupSection>>();

    /// <summary>
    /// Adds specified renderer.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    public void Add(IJsSectionRenderer<JsStartupSection> renderer)
    {
      renderers.Add(renderer);
    }

    #region Overrides

    /// <summary>
    /// Renders scripts.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    public override void OnRender(EventArgs e)
    {
      base.OnRender(e);
      // Base rendering runs first, then renderers in the order added. Count is read once, so
      // renderers added during this loop do not run in this pass.
      for (int i = 0, count = renderers.Count; i < count; i++)
          renderers[i].OnRender(this);
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="JsStartupSection"/> class.
    /// </summary>
    public JsStartupSection(JsManager manager)
      : base(manager)
    {
    }
  }
}
