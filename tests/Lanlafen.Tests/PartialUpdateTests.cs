/*
 * Drives async postbacks against one page rendered in Inline and Reference modes by replacing
 * MODE. The page has two UpdatePanels, widgets inside and outside them, a Proxy aimed at the
 * right-hand widget and an AjaxOptimizationControl. Refresh triggers Left, whose handler destroys
 * Right, so the delta must carry Left's creation scripts plus teardown of Right's client state. In
 * Reference mode the script goes out separately through JsManagerScriptsHandler, which WebConfig
 * maps to JsManagerScripts.axd. The UpdateManager test instead builds a bare control tree.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Lanlafen.Tests
{
  public class PartialUpdateTests
  {
    /// <summary>
    /// Maps the handler that serves scripts by id, which is needed only for the Reference-mode
    /// checks.
    /// </summary>
    private const string WebConfig = @"<configuration><system.web><httpHandlers>
<add verb='GET,HEAD' path='JsManagerScripts.axd' type='Lanlafen.Web.Controls.JsManagerScriptsHandler, Lanlafen.Web' validate='false'/>
</httpHandlers></system.web></configuration>";

    /// <summary>
    /// The code block wires the proxy in Page_Init and ensures Outside on the first load and on the
    /// Ensure click. It destroys Right on the Refresh click and, at PreRenderComplete, writes
    /// whether the optimization startup script was registered. The last argument carries the
    /// RenderMode attribute whose MODE each test replaces.
    /// </summary>
    private static readonly string Page = AspNetHost.Page(@"
<lf:UpdatePanel ID='Left' runat='server'><ContentTemplate>
<t:Widget ID='InLeft' runat='server' /><asp:Button ID='Refresh' runat='server' Text='Go' OnClick='Refresh_Click' />
<asp:Button ID='Ensure' runat='server' Text='Go' OnClick='Ensure_Click' /><asp:Literal ID='Optimized' runat='server' />
</ContentTemplate></lf:UpdatePanel>
<lf:UpdatePanel ID='Right' runat='server'><ContentTemplate><t:Widget ID='InRight' runat='server' /><lf:Proxy ID='RightProxy' runat='server' /></ContentTemplate></lf:UpdatePanel>
<t:Widget ID='Outside' runat='server' /><lf:AjaxOptimizationControl ID='Optimizer' runat='server' />",
      @"
void Page_Init(object sender, EventArgs e) { RightProxy.Target = InRight; }
void Page_Load(object sender, EventArgs e) { if (!IsPostBack) UpdateManager1.EnsureRendered(Outside); }
void Ensure_Click(object sender, EventArgs e) { UpdateManager1.EnsureRendered(Outside); }
void Refresh_Click(object sender, EventArgs e) { UpdateManager1.Destroy(Right); }
void Page_PreRenderComplete(object sender, EventArgs e) { Optimized.Text = ""registered:"" +
  ClientScript.IsStartupScriptRegistered(typeof(Lanlafen.Web.Deployment.AjaxOptimizationControl), ""AjaxOptimizationControl""); }", "RenderMode='MODE'");

    /// <summary>
    /// Form body for an async postback: ScriptManager1 names panel Left and trigger Refresh joined
    /// by an encoded "|", and Refresh=Go posts the button.
    /// </summary>
    private const string Refresh = "ScriptManager1=Left%7CRefresh&Refresh=Go";

    [Fact]
    public void AsyncPostBackSendsOnlyTheRefreshedPanelsScripts()
    {
      var host = AspNetHost.Create(WebConfig, "Inline.aspx", Page.Replace("MODE", "Inline"),
        "Reference.aspx", Page.Replace("MODE", "Reference"));
      string delta = host.AsyncPostBack("Inline.aspx", Refresh);
      Assert.Contains("|updatePanel|Left|", delta);
      Assert.DoesNotContain("|updatePanel|Right|", delta);
      // Teardown comes first: InRight's and RightProxy's state is destroyed and window.RightProxy
      // deleted before InLeft is created and initialised.
      Assert.Contains("Lanlafen.Utils.OnReady(function(){" +
        "Lanlafen.StateManager.destroy(\"InRight\");Lanlafen.StateManager.destroy(\"RightProxy\");delete window.RightProxy;" +
        "{Lanlafen.StateManager.set(\"InLeft\",\"instance\",new Widget(\"InLeft\"));};" +
        "{Lanlafen.StateManager.get(\"InLeft\",\"instance\").init();};});", delta);
      Assert.DoesNotContain("new Widget(\"InRight\")", delta);

      delta = host.AsyncPostBack("Reference.aspx", Refresh);
      // In Reference mode the delta only tells the client to download the script by a hex id. The
      // id is then fetched from the handler and must hold the same script.
      string id = Regex.Match(delta, "Lanlafen.Utils.downloadJScript\\(\"/JsManagerScripts.axd\\?script_id=([-0-9a-f]+)\"\\);").Groups[1].Value;
      Assert.NotEqual("", id);
      Assert.DoesNotContain("new Widget(", delta);
      string script = host.Get("JsManagerScripts.axd", "script_id=" + id);
      Assert.StartsWith("Lanlafen.Utils.OnStart(function(){});Lanlafen.Utils.OnReady(function(){" +
        "Lanlafen.StateManager.destroy(\"InRight\");Lanlafen.StateManager.destroy(\"RightProxy\");delete window.RightProxy;" +
        "{Lanlafen.StateManager.set(\"InLeft\"", script);
      // An unknown id yields an empty response rather than an error.
      Assert.Equal("", host.Get("JsManagerScripts.axd", "script_id=unknown"));
    }

    [Fact]
    public void DestroyingAContainerReachesAChildAskedAboutBefore()
    {
      var manager = new Lanlafen.Web.Controls.UpdateManager();
      var page = new System.Web.UI.Control();
      var panel = new System.Web.UI.Control();
      var child = new System.Web.UI.Control();
      var other = new System.Web.UI.Control();
      page.Controls.Add(panel);
      page.Controls.Add(other);
      panel.Controls.Add(child);
      // IsDestroying is asked about child before panel is destroyed, so an answer left over from
      // that first query must not stick.
      manager.Destroy(other);
      Assert.False(manager.IsDestroying(child));
      manager.Destroy(panel);
      Assert.True(manager.IsDestroying(child));
    }

    [Fact]
    public void EnsureRenderedCarriesAControlOutsideTheRefreshedPanels()
    {
      var host = AspNetHost.Create(WebConfig, "Inline.aspx", Page.Replace("MODE", "Inline"));
      string html = host.Get("Inline.aspx");
      // On a full load Outside renders exactly once, after the panels' divs.
      Assert.Single(Regex.Matches(html, "<span id='Outside'></span>"));
      Assert.Matches("</div>\\s*<span id='Outside'></span>", html);

      string delta = host.AsyncPostBack("Inline.aspx", "ScriptManager1=Left%7CEnsure&Ensure=Go");
      // On the Ensure postback Outside travels inside a panel entry wrapped in a
      // temporaryPlaceholder div, once, together with its creation script.
      Assert.Matches("\\|updatePanel\\|\\w+\\|<div id=\"temporaryPlaceholder\">\\s*<span id='Outside'></span>\\s*</div>\\|", delta);
      Assert.Single(Regex.Matches(delta, "<span id='Outside'></span>"));
      Assert.Contains("Lanlafen.StateManager.set(\"Outside\",\"instance\",new Widget(\"Outside\"));", delta);
      Assert.DoesNotContain("new Widget(\"InRight\")", delta);
    }

    [Fact]
    public void AjaxOptimizationScriptIsRegisteredOnlyOnFullLoads()
    {
      var host = AspNetHost.Create(WebConfig, "Inline.aspx", Page.Replace("MODE", "Inline"));
      // The full load carries the optimization script that rewrites the URL with G=P. The async
      // delta shows the script unregistered and contains no G=P.
      Assert.Contains("newUrl = requestUrl + '?G=P&' + requestBody", host.Get("Inline.aspx"));
      string delta = host.AsyncPostBack("Inline.aspx", Refresh);
      Assert.Contains("registered:False", delta);
      Assert.DoesNotContain("G=P", delta);
    }
  }
}
