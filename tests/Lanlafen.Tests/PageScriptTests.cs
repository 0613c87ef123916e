/*
 * Renders pages through AspNetHost and checks how script references and the startup script come
 * out for the Widget control. Widget stores a client object in its creation section, calls init on
 * it in its init section, and declares that widget.js depends on lib.js. Scripts() turns the
 * rendered HTML into an ordered list of script identities, so the tests can compare both which
 * scripts appear and their order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI;
using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;
using Xunit;

namespace Lanlafen.Tests
{
  /// <summary>
  /// A control of the test's own: its client object is a plain object holding its ID.
  /// </summary>
  public class Widget : ControlBase
  {
    public override void OnRender(JsCreationSection section)
    {
      // The value stored here in the creation section is read back in the init section. The
      // expected output shows these as StateManager.set and get calls keyed by ClientID.
      ClientState["instance"] = Js.New("Widget", Js.Const(ClientID));
    }

    public override void OnRender(JsInitSection section)
    {
      ClientState["instance"].Call("init");
    }

    protected override void RegisterResourceReferences(EventArgs e)
    {
      var widget = JsManager.RegisterScriptReference("~/widget.js");
      // This dependency is why /lib.js comes before /widget.js in the first test's expected order.
      widget.DependsOf(JsManager.RegisterScriptReference("~/lib.js"));
    }

    protected override void Render(HtmlTextWriter writer)
    {
      writer.Write("<span id='{0}'></span>", ClientID);
    }
  }

  public class PageScriptTests
  {
    private const string Widgets = "<t:Widget ID='First' runat='server' /><t:Widget ID='Second' runat='server' />";

    /// <summary>
    /// The page's script references in order: the library's by the object each defines, the
    /// page's by path, leaving out ASP.NET's own.
    /// </summary>
    private static List<string> Scripts(AspNetHost host, string html)
    {
      var scripts = new List<string>();
      // Only tags in exactly this form, newline included, are counted.
      foreach (Match source in Regex.Matches(html, "<script src=\"([^\"]*)\" type=\"text/javascript\"></script>\n")) {
        string[] url = source.Groups[1].Value.Split('?');
        // WebResource.axd URLs don't name their script, so each resource is fetched and named by
        // the first "Lanlafen.X = " it defines or by Sys.Browser.WebKit. A resource matching
        // neither gives "".
        scripts.Add(url[0] != "/WebResource.axd" ? url[0]
          : Regex.Match(host.Get("WebResource.axd", url[1]), @"Lanlafen\.\w+ = |Sys\.Browser\.WebKit").Value);
      }
      // Removes unnamed resources and ScriptResource.axd, leaving out ASP.NET's own scripts.
      scripts.RemoveAll(script => script == "" || script == "/ScriptResource.axd");
      return scripts;
    }

    [Fact]
    public void FullLoadRendersScriptsInOrderAndOneStartupScript()
    {
      var host = AspNetHost.Create(null, "Default.aspx", AspNetHost.Page("<lf:CssManager ID='CssManager1' runat='server' />" + Widgets));
      string html = host.Get("Default.aspx");
      Assert.Equal(new[] {"Lanlafen.Utils = ", "Sys.Browser.WebKit", "/lib.js", "Lanlafen.Request = ",
        "Lanlafen.StateManager = ", "/widget.js"}, Scripts(host, html));
      // The Utils script must be given the URL of the empty image as a web resource.
      Assert.Contains("Lanlafen.Utils.emptyImageUrl='/WebResource.axd?d=", html);
      // There is one startup script. It creates both widgets in page order first, then initialises
      // them, each group in its own block.
      Assert.Contains(
        "Lanlafen.Utils.OnStart(function(){});Lanlafen.Utils.OnReady(function(){{" +
        "Lanlafen.StateManager.set(\"First\",\"instance\",new Widget(\"First\"));" +
        "Lanlafen.StateManager.set(\"Second\",\"instance\",new Widget(\"Second\"));};{" +
        "Lanlafen.StateManager.get(\"First\",\"instance\").init();" +
        "Lanlafen.StateManager.get(\"Second\",\"instance\").init();};});", html);
    }

    [Fact]
    public void PagesScriptsContainerReceivesTheScriptReferences()
    {
      var host = AspNetHost.Create(null, "Plain.aspx", AspNetHost.Page(Widgets),
        "Contained.aspx", AspNetHost.Page("<div id='Top'><lf:ScriptsContainer ID='Scripts' runat='server' /></div>" + Widgets));
      string html = host.Get("Contained.aspx");
      int top = html.IndexOf("<div id='Top'>"), end = html.IndexOf("</div>", top);
      // Inside the ScriptsContainer's div the references match a page without a container, and
      // none remain elsewhere in the page.
      Assert.Equal(Scripts(host, host.Get("Plain.aspx")), Scripts(host, html.Substring(top, end - top)));
      Assert.Empty(Scripts(host, html.Remove(top, end - top)));
    }
  }
}
