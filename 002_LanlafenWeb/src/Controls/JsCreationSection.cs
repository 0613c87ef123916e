using System;
using System.Web.UI;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls 
{
  /// <summary>
  /// Script section for javascript object creation rendering.
  /// </summary>
  public class JsCreationSection : JavaScriptSectionBase
  {
    private readonly Block block;

    /// <summary>
    /// Mutable struct kept in a list: indexing returns a copy, so every change must be written back
    /// to the list.
    /// </summary>
    internal struct JsCreationSectionItem
    {
      public bool Rendered;                                                                             
      public IJsSectionRenderer<JsCreationSection> Renderer;
    }

    private readonly System.Collections.Generic.List<JsCreationSectionItem> items = new System.Collections.Generic.List<JsCreationSectionItem>();

    private Block Block
    {
      get { return block; }
    }

    /// <summary>
    /// Ensures that object was created.
    /// </summary>
    /// <param name="cookie">The creation section cookie.</param>
    public void EnsureCreated(JsCreationSectionCookie cookie)
    {
      EnsureCreated(cookie.ScriptSectionItemIndex);
    }

    private void EnsureCreated(int itemIndex)
    {
      JsCreationSectionItem item = items[itemIndex];
      if (item.Rendered)
        return;
      // Marked before rendering, so a renderer that asks for its own instance while rendering
      // returns here instead of recursing.
      item.Rendered = true;
      items[itemIndex] = item;
      if (item.Renderer!=null) {
        // Creation code always lands in this section's block; the block is pushed only when it is
        // not already current.
        if (JsManager.Js.CurrentScope.Block==Block)
          item.Renderer.OnRender(this);
        else 
          using (JsManager.Js.Push(Block))
          {
            item.Renderer.OnRender(this);
          }
      }
    }

    /// <summary>
    /// Removes item from section.
    /// </summary>
    /// <param name="cookie">The creation section cookie.</param>
    public void Remove(JsCreationSectionCookie cookie)
    {
      if (!ReferenceEquals(cookie.Section, this))
        throw new InvalidOperationException("Cookie passed created by other JsCreationSection");
      // The slot stays in the list so the indices held by other cookies remain valid; a removed
      // item later renders nothing.
      JsCreationSectionItem item = items[cookie.ScriptSectionItemIndex];
      item.Renderer = null;
      items[cookie.ScriptSectionItemIndex] = item;
    }

    /// <summary>
    /// Adds an item to this section.
    /// </summary>
    /// <param name="creationScriptRenderer">The renderer of the creation script.</param>
    /// <returns>The cookie that identifies the added item.</returns>
    public JsCreationSectionCookie Add(IJsSectionRenderer<JsCreationSection> creationScriptRenderer)
    {
      items.Add(new JsCreationSectionItem { Renderer = creationScriptRenderer, Rendered = false });
      // The index is the cookie's handle; items are never taken out of the list.
      int index = items.Count - 1;
      return new JsCreationSectionCookie {ScriptSectionItemIndex = index, Section = this};
    }

    /// <inheritdoc/>
    public override void OnRender(EventArgs e)
    {
      base.OnRender(e);
      // Renders every item in add order; items already created on demand are skipped.
      using (JsManager.Js.Push(Block))
        for (int i = 0, count = items.Count; i < count; i++)
          EnsureCreated(i);
    }

    /// <summary>
    /// Initializes <see cref="JsCreationSection"/> instanse.
    /// </summary>
    /// <param name="manager">The manager.</param>
    public JsCreationSection(JsManager manager) : base(manager)
    {
      // The section's own block is queued in the base list, so base.OnRender adds it to the
      // output; creation statements are rendered into it afterwards.
      block = new Block(manager.Js, false);
      Add(block);
      Optimize = true;
    }
  }
}
