using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lanlafen.Web.Routing;
using Lanlafen.Web.Scripting;
using Control=System.Web.UI.Control;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Abstract class that resolves JS rendering logic.
  /// </summary>
  public abstract class JavaScriptSectionBase
  {
    private readonly JsManager jsManager;

    /// <summary>
    /// Occurs before render event.
    /// </summary>
    public event EventHandler BeforeRender;

    /// <summary>
    /// Occurs after render event.
    /// </summary>
    public event EventHandler AfterRender;

    /// <summary>
    /// Occurs when section rendering.
    /// </summary>
    public event EventHandler Render;

    /// <summary>
    /// Gets or sets a value indicating whether script should be executed in the optimizing context.
    /// </summary>
    protected bool Optimize { get; set; }

    /// <summary>
    /// Gets the JS manager.
    /// </summary>
    public JsManager JsManager
    {
      get { return jsManager; }
    }

    /// <summary>
    /// Adds the specified block to the section.
    /// </summary>
    /// <param name="block">The block to add.</param>
    public void Add(Block block)
    {
      // Blocks are only queued here; they reach the output when OnRender runs.
      scriptBlocks.Add(block);
    }

    /// <summary>
    /// Raises a <see cref="BeforeRender"/> event.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    public virtual void OnBeforeRender(EventArgs e)
    {
      var handler = BeforeRender;
      if (handler!=null)
        handler(this, e);
    }

    /// <summary>
    /// Raises a <see cref="AfterRender"/> event.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    public virtual void OnAfterRender(EventArgs e)
    {
      var handler = AfterRender;
      if (handler!=null)
        handler(this, e);
    }

    /// <summary>
    /// Raises a <see cref="Render"/> event.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    public virtual void OnRender(EventArgs e)
    {
      // Queued blocks go into the current block before the Render handlers run, so handler output
      // follows them. The count is read once, so blocks added during the loop are not emitted.
      for (int i = 0, count = scriptBlocks.Count; i < count; i++)
        JsManager.Js.CurrentScope.Block.AddStatement(scriptBlocks[i]);

      var handler = Render;
      if (handler!=null)
        handler(this, e);
    }

    internal void DoRender()
    {
      // With Optimize set, all three events share one optimized block; either way they fire in the
      // order Before, Render, After.
      if (Optimize) {
        using (JsManager.Js.OptimizedBlock()) {
          OnBeforeRender(EventArgs.Empty);
          OnRender(EventArgs.Empty);
          OnAfterRender(EventArgs.Empty);
        }
      }
      else {
        OnBeforeRender(EventArgs.Empty);
        OnRender(EventArgs.Empty);
        OnAfterRender(EventArgs.Empty);
      }
    }
    
    private readonly System.Collections.Generic.List<Block> scriptBlocks = new System.Collections.Generic.List<Block>();

    /// <summary>
    /// Initializes a new instance of <see cref="JavaScriptSectionBase"/> class.
    /// </summary>
    /// <param name="manager">The JS manager.</param>
    public JavaScriptSectionBase(JsManager manager)
    {
      jsManager = manager;
    }
  }
}
