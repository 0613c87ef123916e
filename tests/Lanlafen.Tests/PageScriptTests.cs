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
      ClientState["instance"] = Js.New("Widget", Js.Const(ClientID));
    }

    public override void OnRender(JsInitSection section)
    {
      ClientState["instance"].Call("init");
    }

    protected override void RegisterResourceReferences(EventArgs e)
    {
      var widget = JsManager.RegisterScriptReference("~/widget.js");
      widget.DependsOf(JsManager.RegisterScriptReference("~/lib.js"));
    }

    protected override void Render(HtmlTextWriter writer)
    {
      writer.Write("<span id='{0}'></span>", ClientID);
    }
  }

  public class PageScriptTests
  {
    [Fact]
    public void FullLoadRendersScriptsInOrderAndOneStartupScript()
    {
      var host = AspNetHost.Create(null, "Default.aspx", AspNetHost.Page(
        "<lf:CssManager ID='CssManager1' runat='server' /><t:Widget ID='First' runat='server' /><t:Widget ID='Second' runat='server' />"));
      string html = host.Get("Default.aspx");
      var scripts = new List<string>();
      foreach (Match source in Regex.Matches(html, "<script src=\"([^\"]*)\" type=\"text/javascript\"></script>\n")) {
        string[] url = source.Groups[1].Value.Split('?');
        scripts.Add(url[0] != "/WebResource.axd" ? url[0]
          : Regex.Match(host.Get("WebResource.axd", url[1]), @"Lanlafen\.\w+ = |Sys\.Browser\.WebKit").Value);
      }
      scripts.RemoveAll(script => script == "" || script == "/ScriptResource.axd");
      Assert.Equal(new[] {"Lanlafen.Utils = ", "Sys.Browser.WebKit", "/lib.js", "Lanlafen.Request = ",
        "Lanlafen.StateManager = ", "/widget.js"}, scripts);
      Assert.Contains("Lanlafen.Utils.emptyImageUrl='/WebResource.axd?d=", html);
      Assert.Contains(
        "Lanlafen.Utils.OnStart(function(){});Lanlafen.Utils.OnReady(function(){{" +
        "Lanlafen.StateManager.set(\"First\",\"instance\",new Widget(\"First\"));" +
        "Lanlafen.StateManager.set(\"Second\",\"instance\",new Widget(\"Second\"));};{" +
        "Lanlafen.StateManager.get(\"First\",\"instance\").init();" +
        "Lanlafen.StateManager.get(\"Second\",\"instance\").init();};});", html);
    }
  }
}
