/*
 * Tracks which controls take part in the current response during ASP.NET AJAX partial postbacks.
 * OnInit registers the manager in Page.Items, where GetCurrent finds it, and builds a hidden panel
 * holding an always-updating UpdatePanel and two placeholders. EnsureRendered wraps a control in a
 * proxy inside that update panel. IsRendering and IsProxyTargetRendered walk a control's parents
 * against a lazily built index of updated panels and proxy targets, and the LoadComplete handler
 * discards that index. IsDestroying and Destroy keep a separate cache of destroyed controls, and
 * ControlCollectionProperty renders a control collection as a JavaScript array config entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using Lanlafen.Web;
using Lanlafen.Web.Scripting;
namespace Lanlafen.Web.Controls
{
  public class UpdateManager: Control
  {
    #region Private fields

    /// <summary>
    /// Cache of IsDestroying answers per control. True entries come from Destroy or from a
    /// destroyed ancestor, and every Destroy call drops the false entries.
    /// </summary>
    private readonly Dictionary<Control, bool> isControlDestroyedIndex = new Dictionary<Control, bool>();
    /// <summary>
    /// Every proxy created by EnsureRendered, in creation order; their inner controls join the
    /// updated-container index when it is built.
    /// </summary>
    private readonly List<AsyncRenderingProxy> proxyIndex = new List<AsyncRenderingProxy>();
    private Panel temporaryPlaceholder;
    private Panel consistentPlaceholder;

    UpdatePanel updatePanel;
    JsManager jsManager;
    Js js;
    ScriptManager scriptManager;
    /// <summary>
    /// Built together by EnsureUpdateContainerIndex and null until then: the first holds only the
    /// updated UpdatePanels, the second holds those panels plus each proxy's inner control.
    /// </summary>
    List<Control> updatedUpdatePanels;
    List<Control> updatedContainers;
    
    #endregion

    internal bool RenderingProxy { get; set; }

    #region Public properties

    /// <summary>
    /// The three getters below resolve through Page on first access and keep the first result.
    /// </summary>
    public JsManager JsManager {
      get { return jsManager ?? (jsManager = Lanlafen.Web.Controls.JsManager.GetCurrent(Page)); }
    }

    public ScriptManager ScriptManager {
      get { return scriptManager ?? (scriptManager = JsManager.ScriptManager); }
    }
    
    public Js Js {
      get { return js ?? (js = JsManager.Js); }
    }
    
    public Control UpdatePanel {
      get { return updatePanel; }
    }
    
    internal Panel TemporaryPlaceholder {
      get { return temporaryPlaceholder; }
    }

    internal Panel ConsistentPlaceholder {
      get { return consistentPlaceholder; }
    }
    
    #endregion

    #region Private \ internal methods

    /// <summary>
    /// Builds the index only when it is null. Proxies added by EnsureRendered after it is built are
    /// missing from it until the LoadComplete handler clears it.
    /// </summary>
    void EnsureUpdateContainerIndex()
    {
      if (updatedContainers == null) {
        updatedContainers = new List<Control>();
        updatedUpdatePanels = new List<Control>();
        
        // A null result leaves both lists without panels, but the proxy targets below are still
        // added.
        var updatedPanels = PageInternalsProvider.GetUpdatedUpdatePanels(ScriptManager);
        if (updatedPanels!=null)
          for (int i = 0; i < updatedPanels.Count; i++) {
            var panel = updatedPanels[i];
            updatedContainers.Add(panel);
            updatedUpdatePanels.Add(panel);
          }

        for (int i = 0; i < proxyIndex.Count; i++) 
          updatedContainers.Add(proxyIndex[i].InnerControl);
      }
    }

    /// <summary>
    /// Checks the proxy's inner control and its ancestors only against the updated UpdatePanels,
    /// not against proxy targets as IsRendering does.
    /// </summary>
    internal bool IsProxyTargetRendered(AsyncRenderingProxy proxy)
    {
      // Outside an async postback the whole page renders, so every proxy target counts as
      // rendered.
      if (!ScriptManager.IsInAsyncPostBack)
        return true;
      
      EnsureUpdateContainerIndex();
      // With one or no updated panel recorded, the method returns false without walking. Otherwise
      // it climbs Parent links from the inner control and stops before the page itself.
      if (updatedUpdatePanels.Count>1) {
        var current = proxy.InnerControl;
        var page = current.Page;
        for (; current!=page; current = current.Parent)
          if (updatedUpdatePanels.Contains(current))
            return true;
      }
      return false;
    }

    /// <summary>
    /// Determines whether the control is rendering in the current response.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <returns>
    /// 	<see langword="true" /> if specified control is rendering, 
    /// 	otherwise <see langword="false" />.
    /// </returns>
    public bool IsRendering(Control control)
    {
      if (!ScriptManager.IsInAsyncPostBack) // In this case we render everything always
        return true;
      // A control not attached to a page cannot be walked up to its page, so it is reported as not
      // rendering.
      if (control.Page == null)
        return false;
      
      EnsureUpdateContainerIndex();
      // Same walk as IsProxyTargetRendered, but against panels and proxy targets. For example, a
      // control whose grandparent is an EnsureRendered target counts as rendering when the index
      // holds more than one entry.
      if (updatedContainers.Count>1) {
        var current = control;
        var page = current.Page;
        for (; current!=page; current = current.Parent)
          if (updatedContainers.Contains(current))
            return true;
      }
      return false;
    }

    /// <summary>
    /// Determines whether the specified control is destroying.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <returns>
    /// 	<see langword="true" /> if control is destroying, 
    /// 	otherwise <see langword="false" />.
    /// </returns>
    public bool IsDestroying(Control control)
    {
      // While no control has ever been destroyed, this answers false without caching anything.
      if (isControlDestroyedIndex.Count == 0)
        return false;
      
      bool isDestroying;
      // Cached answers are returned as is. A miss recurses to the parent, so one query caches the
      // result for the control and for every uncached ancestor up to the first cached one or the
      // root.
      if (isControlDestroyedIndex.TryGetValue(control, out isDestroying)) 
        return isDestroying;
      
      if (control.Parent != null && IsDestroying(control.Parent)) {
        isControlDestroyedIndex[control] = true;
        return true;
      }
      isControlDestroyedIndex[control] = false;
      return false;
    }

    /// <summary>
    /// Marks the specified control as destroying.
    /// </summary>
    /// <param name="control">The control.</param>
    public void Destroy(Control control)
    {
      // Results cached as false may now be wrong for the control's descendants.
      foreach (var notDestroying in isControlDestroyedIndex.Where(pair => !pair.Value).Select(pair => pair.Key).ToList())
        isControlDestroyedIndex.Remove(notDestroying);
      isControlDestroyedIndex[control] = true;
    }
    
    /// <summary>
    /// Queues a control for rendering by wrapping it in a proxy placed in the temporary
    /// placeholder, which sits inside the update panel that is refreshed on every async postback.
    /// </summary>
    public void EnsureRendered(Control controlToRender)
    {
      if (controlToRender == null)
        throw new ArgumentNullException("controlToRender");
      var proxy = new AsyncRenderingProxy(this) {InnerControl = controlToRender};
      temporaryPlaceholder.Controls.Add(proxy);
      // Recorded so that EnsureUpdateContainerIndex treats the inner control as an updated
      // container.
      proxyIndex.Add(proxy);
    }

    #endregion

    // Overrides

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
    
      // Page.Items is keyed by type so that GetCurrent can find this instance; a second
      // UpdateManager on the same page makes this Add throw.
      Page.Items.Add(typeof (UpdateManager), this);
    
      var body = new Panel();
      // The wrapper is hidden, which keeps the update panel and both placeholders out of view.
      body.Style["display"] = "none";
      Controls.Add(body);
    
      // UpdateMode Always makes ASP.NET AJAX refresh this panel's content, including the temporary
      // placeholder, on every async postback.
      updatePanel = new UpdatePanel {UpdateMode = UpdatePanelUpdateMode.Always};
      body.Controls.Add(updatePanel);
    
      temporaryPlaceholder = new Panel {ID = "temporaryPlaceholder"};
      updatePanel.ContentTemplateContainer.Controls.Add(temporaryPlaceholder);

      consistentPlaceholder = new Panel {ID = "consistentPlaceholder"};
      // Placed outside the update panel, so a partial postback does not re-render its contents.
      body.Controls.Add(consistentPlaceholder);
      
      // Drops any index built during earlier page stages, so the next query rebuilds it from the
      // panels and proxies known after load.
      Page.LoadComplete += (sender, @event) => {
        updatedContainers = null;
      };
    }

    // Static members

    public static UpdateManager GetCurrent(Page page)
    {
      if (page == null)
        throw new ArgumentNullException("page");
      // Returns null when no UpdateManager has run OnInit on this page.
      return page.Items[typeof (UpdateManager)] as UpdateManager;
    }
  }

  /// <summary>
  /// Renders a ControlCollection value as a named JavaScript array on the target config, and merges
  /// two collections by moving their controls.
  /// </summary>
  public class ControlCollectionProperty : Property<ControlCollection>
  {
    public string PropertyName { get; set; }

    // Overrides

    public override void Render(PropertyRenderArgs<ControlCollection> args)
    {
      var controls = args.Value;
      // An empty collection, or one with no renderable controls, adds no entry to the config at
      // all.
      if (controls.Count == 0)
        return;
            
      var items = args.Js.Array();
      for (int i = 0, l = controls.Count; i < l; i++) {
        var control = controls[i];
        // Controls that expose a JavaScript object add themselves, other configurable controls
        // contribute their instance, and anything else is skipped.
        var jsObjectAccessor = control as IJsObjectAccessor;
        if (jsObjectAccessor != null)
          jsObjectAccessor.AddTo(items);
        else if (control is ConfigurableControl)
          items.Add(((ConfigurableControl) control).GetJsInstance());
      }
            
      if (items.Count == 0)
        return;
      
      args.TargetConfig.Add(PropertyName, items);
    }

    public override ControlCollection Merge(ControlCollection ownValue, ControlCollection containerValue)
    {
      // Uses a throwaway owner control. ControlCollection.Add reparents each control, so the
      // controls are moved out of their original collections, not copied. Each collection is
      // read from a copy, since it may shrink as its controls move.
      var result = new ControlCollection(new Control());

      // Own controls come first, then the container's, and the result keeps that order.
      foreach (var control in ownValue.Cast<Control>().ToList())
        result.Add(control);
        
      foreach (var control in containerValue.Cast<Control>().ToList())
        result.Add(control);
         
      return result;
    }
  }
}
