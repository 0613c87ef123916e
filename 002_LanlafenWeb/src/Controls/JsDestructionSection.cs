/*
 * A script section that runs its before-render, render and after-render steps only during an
 * asynchronous postback; on other requests it emits nothing. Renderers registered through Add are
 * called in the order they were added, after the base section has rendered, and each receives this
 * section.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  public class JsDestructionSection : JavaScriptSectionBase
  {
    private readonly List<IJsSectionRenderer<JsDestructionSection>> renderers = new List<IJsSectionRenderer<JsDestructionSection>>();

    public void Add(IJsSectionRenderer<JsDestructionSection> scriptRenderer)
    {
      renderers.Add(scriptRenderer);
    }

    public override void OnBeforeRender(EventArgs e)
    {
      if (JsManager.ScriptManager.IsInAsyncPostBack)
        base.OnBeforeRender(e);
    }

    public override void OnAfterRender(EventArgs e)
    {
      if (JsManager.ScriptManager.IsInAsyncPostBack)
        base.OnAfterRender(e);
    }

    public override void OnRender(EventArgs e)
    {
      if (JsManager.ScriptManager.IsInAsyncPostBack) {
        base.OnRender(e);
        // The count is read once, so a renderer added during this loop is not called in this pass.
        for (int i = 0, n = renderers.Count; i < n; i++)
          renderers[i].OnRender(this);
      }
    }

    public JsDestructionSection(JsManager manager)
      : base(manager)
    {
    }
  }
}
