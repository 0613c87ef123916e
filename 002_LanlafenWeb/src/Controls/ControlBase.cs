using System;
using System.ComponentModel;
using System.Web.UI;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The base class for all server controls in this assembly.
  /// </summary>
  [ToolboxItem(false)]
  public class ControlBase : Control, 
    IJsSectionRenderer<JsCreationSection>, 
    IJsSectionRenderer<JsDestructionSection>,
    IJsSectionRenderer<JsInitSection>
  {
    private Js js;
    /// <summary>
    /// Creation section cookie.
    /// </summary>
    protected JsCreationSectionCookie creationSectionCookie;    
    private ClientState clientState;
    /// <summary>
    /// Keeps a value indicating whether this control is currently rendering out its content. 
    /// </summary>
    protected bool isRendering;
    private UpdateManager updateManager;
    private CssManager cssManager;
    private JsManager jsManager;
    private StateManager stateManager;

    /// <summary>
    /// Gets the current JsManager.
    /// </summary>
    public JsManager JsManager
    {
      // Managers are looked up from Page on first access and cached, so the first access must come
      // after the control is on a page.
      get { return jsManager ?? (jsManager = JsManager.GetCurrent(Page)); }
    }

    /// <summary>
    /// Gets the current StateManager.
    /// </summary>
    public StateManager StateManager
    {
      get { return stateManager ?? (stateManager = StateManager.GetCurrent(Page)); }
    }

    /// <summary>
    /// Gets the current JS manager.
    /// </summary>
    public Js Js
    {
      get { return js ?? (js = JsManager.Js); }
    }
    
    /// <summary>
    /// Gets a value indicating whether this control is being rendered.
    /// </summary>
    public bool IsRendering
    {
      get { return isRendering; }
    }

    /// <summary>
    /// Gets <see cref="CssManager"/> instance.
    /// </summary>
    public CssManager CssManager
    {
      get { return cssManager ?? (cssManager = CssManager.GetCurrent(Page));}
    }

    /// <summary>
    /// Gets <see cref="UpdateManager"/> instance.
    /// </summary>
    public UpdateManager UpdateManager
    {
      get { return updateManager ?? (updateManager = UpdateManager.GetCurrent(Page)); }
    }

    /// <summary>
    /// Gets the client state interface.
    /// </summary>
    public ClientState ClientState
    {
      // The client state is keyed by the ClientID at first access and kept afterwards.
      get { return clientState ?? (clientState = StateManager.CreateClientState(ClientID)); }
    }

    /// <inheritdoc/>
    protected override void OnPreRender(System.EventArgs e)
    {
      // UpdateManager decides whether this control renders in this pass; only then does it get a
      // creation cookie, an init entry and its resource references.
      base.OnPreRender(e);
      isRendering = UpdateManager.IsRendering(this);
      if (isRendering) {
        // The cookie lets GetJsObjectBase force the creation script out early.
        creationSectionCookie = JsManager.ScriptSections.CreationSection.Add(this);
        JsManager.ScriptSections.InitSection.Add(this);
        RegisterResourceReferences(EventArgs.Empty);
      }
      // Checked independently of rendering, so a control can be both rendered and queued for
      // destruction in one pass.
      if (UpdateManager.IsDestroying(this))
        JsManager.ScriptSections.DestructionSection.Add(this);
    }
    
    /// <summary>
    /// Creates the request that invokes the specified method of this control. The method must be
    /// marked with <see cref="ClientVisibleAttribute"/>, or the posted request is refused.
    /// </summary>
    /// <param name="methodName">The name of the method to invoke.</param>
    /// <param name="args">The method arguments.</param>
    /// <returns>The created request.</returns>
    protected JsRequest CreateMethodInvocationRequest(string methodName, params JsObject[] args)
    {
      RequestManager manager = RequestManager.GetCurrent(Page);
      if (manager!=null)
        return manager.CreateControlMethodRequest(this, methodName, args);
      // Requests need a RequestManager on the page; without one this always throws.
      throw new System.InvalidOperationException(
        "There is no RequestManager on the Page to create requests. Add RequestManager to Page to avoid this error.");
    }
    
    /// <summary>
    /// Override it to register resource references (JScript, CSS) your control use.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void RegisterResourceReferences(EventArgs e)
    {
    }

    /// <summary>
    /// Renders initialization section
    /// </summary>
    public virtual void OnRender(JsInitSection section)
    {
    }

    /// <summary>
    /// Renders creation section.
    /// </summary>
    /// <param name="section">The section.</param>
    public virtual void OnRender(JsCreationSection section)
    {
    }

    /// <summary>
    /// Renders destruction section. This method call ClientState.Destroy() to make JS object unavailable.
    /// </summary>
    /// <param name="section">The section.</param>
    public virtual void OnRender(JsDestructionSection section)
    {
      // Overrides should call base, or the client state is not destroyed.
      ClientState.Destroy();
    }
  }
}
