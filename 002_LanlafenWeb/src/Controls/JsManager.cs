using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.Script.Serialization;
using Lanlafen.JsonSerializer;
using Lanlafen.Utilities;
using Convert=System.Convert;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A JavaScript controls manager.
  /// </summary>
  public class JsManager : Control
  {
    /// <summary>
    /// Used by every JsManager whose JsonSerializer is still null at OnInit; it is static, so one
    /// instance serves all pages.
    /// </summary>
    private static readonly Lanlafen.JsonSerializer.JsonSerializer defaultSerializer =
      new Lanlafen.JsonSerializer.JsonSerializer(new JsonSerializerConfiguration {
        SerializeReadOnlyProperties = true,
        TypeResolver = new TypeIndexBasedTypeResolver()
      });

    private readonly List<JScriptReference> scriptReferences = new List<JScriptReference>();
    private bool fixMicrosoftAjaxBugs = true;
    private Scripting.Js js;
    private JavaScriptSectionCollection scriptSections;
    private ScriptManager scriptManager;
    private UpdateManager updateManager;
    private Control scriptsContainer;

    #region Events

    /// <summary>
    /// Occurs when script is rendered.
    /// </summary>
    public event EventHandler<EventArgs> JScriptRendered;

    #endregion

    #region Properties

    /// <summary>
    /// Specifies whether JsManager will fix Microsoft Ajax library bugs or not.
    /// May break some things if set to true very rarely, but I Hope such cases are extremely rare.
    /// </summary>
    public bool FixMicrosoftAjaxBugs
    {
      set { fixMicrosoftAjaxBugs = value; }
      get { return fixMicrosoftAjaxBugs; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether JsManager uses user friendly client identifiers.
    /// </summary>
    /// <value>
    /// 	<see langword="true"/> if JsManager uses user friendly client identifiers, otherwise <see langword="false"/>.
    /// </value>
    public bool UserFriendlyIdentifiers { get; set; }

    /// <summary>
    /// Gets or sets the render mode.
    /// </summary>
    /// <value>
    /// The render mode.
    /// </value>
    public JsRenderMode RenderMode { get; set; }

    /// <summary>
    /// Gets the directory where scripts will be generated.
    /// </summary>
    /// <value>Scripts directory path.</value>
    public string CachedScriptsDirectory { get; set; }

    /// <summary>
    /// Gets the object which serializes constants.
    /// </summary>
    /// <value>The json serializer.</value>
    public Lanlafen.JsonSerializer.JsonSerializer JsonSerializer { get; set; }


    /// <summary>
    /// Raises the <see cref="E:JScriptRendered"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    public virtual void OnJScriptRendered(EventArgs e)
    {
      EventHandler<EventArgs> handler = JScriptRendered;
      if (handler!=null)
        handler(this, e);
    }

    /// <summary>
    /// Gets the scripts isnstructions sections.
    /// </summary>
    /// <value>The JS sections.</value>
    public JavaScriptSectionCollection ScriptSections {
      get { return scriptSections; }
    }

    /// <summary>
    /// Gets the scripts container: the page's <see cref="Lanlafen.Web.Controls.ScriptsContainer"/> if it has one,
    /// otherwise the manager's own.
    /// </summary>
    /// <value>The scripts container.</value>
    public Control ScriptsContainer {
      get { return Lanlafen.Web.Controls.ScriptsContainer.GetCurrent(Page) ?? scriptsContainer; }
    }

    /// <summary>
    /// Scripts manager.
    /// </summary>
    /// <value>The script manager.</value>
    public ScriptManager ScriptManager {
      // Needs a ScriptManager on the page; the first lookup is cached for the control's lifetime.
      get { return scriptManager ?? (scriptManager = ScriptManager.GetCurrent(Page));}
    }

    /// <summary>
    /// Gets the JS API for this manager.
    /// </summary>
    /// <value>The JS API.</value>
    public Scripting.Js Js {
      get { return js; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// References are only collected here, in registration order; dependency ordering happens at
    /// PreRenderComplete, and registrations after that point have no effect.
    /// </summary>
    public JScriptReference RegisterScriptReference(JScriptReference jScriptReference)
    {
      if (jScriptReference==null)
        throw new ArgumentNullException("jScriptReference");
      scriptReferences.Add(jScriptReference);
      return jScriptReference;
    }

    public NamedScriptReference RegisterScriptReference(INamedScriptUrlResolver urlResolver, string scriptName)
    {
      NamedScriptReference result = new NamedScriptReference(scriptName, urlResolver);
      scriptReferences.Add(result);
      return result;
    }

    public UrlBasedScriptReference RegisterScriptReference(string scriptUrl)
    {
      UrlBasedScriptReference result = new UrlBasedScriptReference {Url = scriptUrl};
      scriptReferences.Add(result);
      return result;
    }
    #endregion

    #region Non public methods

    /// <summary>
    /// Runs on page init stage.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void OnInit(EventArgs e)
    {
      // Page.Items is keyed by type, so a second JsManager on the same page makes Add throw.
      // GetCurrent relies on this entry.
      scriptsContainer = new Control();
      Controls.Add(scriptsContainer);
      Page.Items.Add(typeof (JsManager), this);
      scriptSections = new JavaScriptSectionCollection(this);
      base.OnInit(e);

      // Set JsonSerializer before OnInit; Js captures it here and does not see later changes.
      if (JsonSerializer == null)
        JsonSerializer = defaultSerializer;
      js = new Scripting.Js(new ConstSerializer(JsonSerializer));

      // Core scripts are added only on full page loads; an async postback does not register them
      // again.
      if (!ScriptManager.IsInAsyncPostBack) {
        RegisterScriptReference(JScriptReferences.RequestManager);
        RegisterScriptReference(JScriptReferences.StateManager);
        RegisterScriptReference(JScriptReferences.Utils);
        if (FixMicrosoftAjaxBugs)
          RegisterScriptReference(JScriptReferences.AjaxBugFixes);
      }
    }

    /// <summary>
    /// Runs on page load stage.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Scripts and startup code are built at PreRenderComplete so that registrations made by
      // other controls in their PreRender are included.
      Page.PreRenderComplete += OnPreRenderComplete;
    }

    /// <summary>
    /// Occurs after the server control is loaded but prior to rendering.
    /// </summary>
    /// <param name="e">A <see cref="T:System.EventArgs"></see> object that contains event data.</param>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      if (!ScriptManager.IsInAsyncPostBack) {
        SetEmptyImageUrl();
      }
    }

    private void SetEmptyImageUrl()
    {
      Page.ClientScript.RegisterStartupScript(GetType(), "emptyImage",
        string.Format("Lanlafen.Utils.emptyImageUrl='{0}';", 
        Page.ClientScript.GetWebResourceUrl(GetType(), "Lanlafen.Web.Resources.Images.Empty.gif")), true);
    }

    /// <summary>
    /// Emits script references in dependency order, then one combined startup script. Every branch
    /// uses the key "FullScript", so only one such script is registered per request.
    /// </summary>
    private void OnPreRenderComplete(object sender, EventArgs e)
    {
      // Gives each include a distinct key, such as scripRef0 and scripRef1, so ScriptManager keeps
      // all of them.
      int includeIndex = 0;
      ScriptDependencyTracker tracker = new ScriptDependencyTracker(this);
      for (int i = 0, count = scriptReferences.Count; i < count; i++) {
        tracker.RegisterScript(scriptReferences[i]);
        // Each reference registers itself first, then what it depends on. ResolveDependencies
        // returns groups in the order they must load.
        scriptReferences[i].RegisterDependencies(tracker);
      }
      List<List<string>> groups = tracker.ResolveDependencies();
      foreach (List<string> group in groups) {
        // On an async postback, scripts go through ScriptManager includes with resolved URLs. On a
        // full load, they become controls in ScriptsContainer.
        foreach (string url in group)
          if (ScriptManager.IsInAsyncPostBack)
            ScriptManager.RegisterClientScriptInclude(Page, GetType(), "scripRef"+(includeIndex++), Page.ResolveUrl(url));
          else
            ScriptsContainer.Controls.Add(new ScriptReferenceControl { ScriptUrl = url });
      }
      // The startup section is rendered into its own function, which is passed to OnStart. It is
      // prepared separately, before the other sections.
      Scripting.FunctionDeclaration main = Js.CreateFunction();
      using (Js.FunctionBody(main)) {
        ScriptSections.StartupSection.DoRender();
      }
      Js.PrepareRender(main.Body);

      // Sections are rendered in this fixed order after the startup function.
      ScriptSections.DestructionSection.DoRender();
      ScriptSections.CreationSection.DoRender();
      ScriptSections.InitSection.DoRender();
      ScriptSections.RunSection.DoRender();

      Js.PrepareRender();

      StringBuilder bodyContent = new StringBuilder();
      Scripting.JavaScriptWriter writer = new Scripting.JavaScriptWriter(bodyContent);
      // Result: Lanlafen.Utils.OnStart(<startup function>);Lanlafen.Utils.OnReady(function(){<root
      // scope>});
      writer.Write("Lanlafen.Utils.OnStart(");
      main.RenderExpression(writer);
      writer.Write(");");
      writer.Write("Lanlafen.Utils.OnReady(function(){");
      Js.RootScope.Block.RenderExpression(writer);
      writer.Write("});");

      if (!ScriptManager.IsInAsyncPostBack)
        ScriptManager.RegisterStartupScript(Page, GetType(), "FullScript", bodyContent.ToString(), true);
      else {
        // Reference mode keeps the script in session state under a new GUID and sends only a
        // download call, so it needs session state enabled. Any mode other than Reference or
        // Inline throws, but only on async postbacks; full loads always inline the script.
        if (RenderMode == JsRenderMode.Reference) {
          string sessionScriptGuid = Guid.NewGuid().ToString();
          Page.Session[sessionScriptGuid] = bodyContent.ToString();
          string scriptUrl = ResolveUrl("~/JsManagerScripts.axd?script_id=" + sessionScriptGuid);
          string downloadCode = string.Format("Lanlafen.Utils.downloadJScript(\"{0}\");", scriptUrl);
          ScriptManager.RegisterStartupScript(Page, GetType(), "FullScript", downloadCode, true);
        }
        else if (RenderMode == JsRenderMode.Inline) {
          ScriptManager.RegisterStartupScript(Page, GetType(), "FullScript", bodyContent.ToString(), true);
        }
        else
          throw new NotSupportedException();
      }
      OnJScriptRendered(e);
    }

    /// <summary>
    /// Gets current <see cref="JsManager"/>.
    /// </summary>
    /// <param name="page">The page.</param>
    public static JsManager GetCurrent(Page page)
    {
      if (page==null)
        throw new ArgumentNullException("page");
      return page.Items[typeof (JsManager)] as JsManager;
    }
    #endregion

    /// <summary>
    /// Maps JSON type ids to types and back through TypeIndex.
    /// </summary>
    class TypeIndexBasedTypeResolver : JavaScriptTypeResolver
    {
      public override Type ResolveType(string id)
      {
        return TypeIndex.Instance.GetType(id);
      }

      public override string ResolveTypeId(Type type)
      {
        return TypeIndex.Instance.GetTypeKey(type);
      }
    }

    /// <summary>
    /// Writes each constant as an escaped JSON string passed to
    /// Sys.Serialization.JavaScriptSerializer.deserialize, so the client must have the ASP.NET AJAX
    /// library loaded.
    /// </summary>
    internal class ConstSerializer : Scripting.IConstantSerializer
    {
      private readonly Lanlafen.JsonSerializer.JsonSerializer serializer;

      public void Serialize(object o, Scripting.JavaScriptWriter targetWriter)
      {
        targetWriter.Write("Sys.Serialization.JavaScriptSerializer.deserialize(");
        string serialized = serializer.Serialize(o);
        targetWriter.WriteEscapedString(serialized);
        targetWriter.Write(")");
      }

      public ConstSerializer(Lanlafen.JsonSerializer.JsonSerializer serializer)
      {
        this.serializer = serializer;
      }
    }

  }
}
