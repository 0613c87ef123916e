using System.Text.RegularExpressions;
using Xunit;

namespace Lanlafen.Tests
{
  public class PartialUpdateTests
  {
    private const string WebConfig = @"<configuration><system.web><httpHandlers>
<add verb='GET,HEAD' path='JsManagerScripts.axd' type='Lanlafen.Web.Controls.JsManagerScriptsHandler, Lanlafen.Web' validate='false'/>
</httpHandlers></system.web></configuration>";

    private static readonly string Page = AspNetHost.Page(@"
<lf:UpdatePanel ID='Left' runat='server'><ContentTemplate>
<t:Widget ID='InLeft' runat='server' /><asp:Button ID='Refresh' runat='server' Text='Go' OnClick='Refresh_Click' />
</ContentTemplate></lf:UpdatePanel>
<lf:UpdatePanel ID='Right' runat='server'><ContentTemplate><t:Widget ID='InRight' runat='server' /><lf:Proxy ID='RightProxy' runat='server' /></ContentTemplate></lf:UpdatePanel>",
      @"
void Page_Init(object sender, EventArgs e) { RightProxy.Target = InRight; }
void Refresh_Click(object sender, EventArgs e) { UpdateManager1.Destroy(Right); }", "RenderMode='MODE'");

    private const string Refresh = "ScriptManager1=Left%7CRefresh&Refresh=Go";

    [Fact]
    public void AsyncPostBackSendsOnlyTheRefreshedPanelsScripts()
    {
      var host = AspNetHost.Create(WebConfig, "Inline.aspx", Page.Replace("MODE", "Inline"),
        "Reference.aspx", Page.Replace("MODE", "Reference"));
      string delta = host.AsyncPostBack("Inline.aspx", Refresh);
      Assert.Contains("|updatePanel|Left|", delta);
      Assert.DoesNotContain("|updatePanel|Right|", delta);
      Assert.Contains("Lanlafen.Utils.OnReady(function(){" +
        "Lanlafen.StateManager.destroy(\"InRight\");Lanlafen.StateManager.destroy(\"RightProxy\");delete window.RightProxy;" +
        "{Lanlafen.StateManager.set(\"InLeft\",\"instance\",new Widget(\"InLeft\"));};" +
        "{Lanlafen.StateManager.get(\"InLeft\",\"instance\").init();};});", delta);
      Assert.DoesNotContain("new Widget(\"InRight\")", delta);

      delta = host.AsyncPostBack("Reference.aspx", Refresh);
      string id = Regex.Match(delta, "Lanlafen.Utils.downloadJScript\\(\"/JsManagerScripts.axd\\?script_id=([-0-9a-f]+)\"\\);").Groups[1].Value;
      Assert.NotEqual("", id);
      Assert.DoesNotContain("new Widget(", delta);
      string script = host.Get("JsManagerScripts.axd", "script_id=" + id);
      Assert.StartsWith("Lanlafen.Utils.OnStart(function(){});Lanlafen.Utils.OnReady(function(){" +
        "Lanlafen.StateManager.destroy(\"InRight\");Lanlafen.StateManager.destroy(\"RightProxy\");delete window.RightProxy;" +
        "{Lanlafen.StateManager.set(\"InLeft\"", script);
      Assert.Equal("", host.Get("JsManagerScripts.axd", "script_id=unknown"));
    }
  }
}
