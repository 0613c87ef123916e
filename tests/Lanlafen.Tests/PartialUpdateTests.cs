using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Lanlafen.Tests
{
  public class PartialUpdateTests
  {
    private const string WebConfig = @"<configuration><system.web><httpHandlers>
<add verb='GET,HEAD' path='JsManagerScripts.axd' type='Lanlafen.Web.Controls.JsManagerScriptsHandler, Lanlafen.Web' validate='false'/>
</httpHandlers></system.web></configuration>";

    private const string Page = @"<%@ Page Language='C#' %>
<%@ Register Assembly='Lanlafen.Tests' Namespace='Lanlafen.Tests' TagPrefix='t' %>
<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web.Controls' TagPrefix='lf' %>
<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web' TagPrefix='lf' %>
<script runat='server'>
void Page_Init(object sender, EventArgs e) { RightProxy.Target = InRight; }
void Refresh_Click(object sender, EventArgs e) { UpdateManager1.Destroy(Right); }
</script>
<html><head runat='server'><title>t</title></head><body><form id='form1' runat='server'>
<asp:ScriptManager ID='ScriptManager1' runat='server' />
<lf:JsManager ID='JsManager1' runat='server' RenderMode='MODE' />
<lf:StateManager ID='StateManager1' runat='server' />
<lf:UpdateManager ID='UpdateManager1' runat='server' />
<lf:UpdatePanel ID='Left' runat='server'><ContentTemplate>
<t:Widget ID='InLeft' runat='server' /><asp:Button ID='Refresh' runat='server' Text='Go' OnClick='Refresh_Click' />
</ContentTemplate></lf:UpdatePanel>
<lf:UpdatePanel ID='Right' runat='server'><ContentTemplate><t:Widget ID='InRight' runat='server' /><lf:Proxy ID='RightProxy' runat='server' /></ContentTemplate></lf:UpdatePanel>
</form></body></html>";

    private static string AsyncPostBack(AspNetHost host, string page)
    {
      string form = "ScriptManager1=Left%7CRefresh&__ASYNCPOST=true&Refresh=Go";
      foreach (Match field in Regex.Matches(host.Get(page), "<input type=\"hidden\" name=\"(\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
        form += "&" + field.Groups[1].Value + "=" + HttpUtility.UrlEncode(field.Groups[2].Value);
      return host.Post(page, form);
    }

    [Fact]
    public void AsyncPostBackSendsOnlyTheRefreshedPanelsScripts()
    {
      var host = AspNetHost.Create(WebConfig, "Inline.aspx", Page.Replace("MODE", "Inline"),
        "Reference.aspx", Page.Replace("MODE", "Reference"));
      string delta = AsyncPostBack(host, "Inline.aspx");
      Assert.Contains("|updatePanel|Left|", delta);
      Assert.DoesNotContain("|updatePanel|Right|", delta);
      Assert.Contains("Lanlafen.Utils.OnReady(function(){" +
        "Lanlafen.StateManager.destroy(\"InRight\");Lanlafen.StateManager.destroy(\"RightProxy\");delete window.RightProxy;" +
        "{Lanlafen.StateManager.set(\"InLeft\",\"instance\",new Widget(\"InLeft\"));};" +
        "{Lanlafen.StateManager.get(\"InLeft\",\"instance\").init();};});", delta);
      Assert.DoesNotContain("new Widget(\"InRight\")", delta);

      delta = AsyncPostBack(host, "Reference.aspx");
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
