/*
 * Script section that, when rendered, runs the base rendering and then calls each registered
 * renderer in the order it was added, passing itself. Optimize is turned on at construction.
 */
using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Controls
{
  public class JsInitSection : JavaScriptSectionBase
  {
    private readonly List<IJsSectionRenderer<JsInitSection>> renderers = new List<IJsSectionRenderer<JsInitSection>>();

    public void Add(IJsSectionRenderer<JsInitSection> renderer)
    {
      renderers.Add(renderer);
    }

    // Overrides

    public override void OnRender(EventArgs e)
    {
      base.OnRender(e);
      for (int i = 0; i < renderers.Count; i++)
        renderers[i].OnRender(this);
    }
    
    // Constructors

    public JsInitSection(JsManager manager)
      : base(manager)
    {
      Optimize = true;
    }
  }
}
