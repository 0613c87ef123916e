using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Lanlafen.Web.Controls;
using Xunit;

namespace Lanlafen.Tests
{
  /// <summary>
  /// A control of the test's own whose method the client calls.
  /// </summary>
  public class Describer : Control
  {
    public string Describe(int count, List<string> names, Request request)
    {
      return count + ":" + string.Join(",", names) + ":" + request.RequestID;
    }
  }

  public class RequestTests
  {
    /// <summary>
    /// Posts the requests as the client script does: a JSON list of dictionaries whose values are
    /// JSON texts, HTML-encoded, in the hidden field, through the hidden button.
    /// </summary>
    private static string PostRequests(string requests)
    {
      var host = AspNetHost.Create(null, "Default.aspx", AspNetHost.Page(
        "<lf:RequestManager ID='RequestManager1' runat='server' /><t:Describer ID='Target' runat='server' />"));
      return host.AsyncPostBack("Default.aspx", "ScriptManager1=RequestManager1UPDPANEL%7CUPDATEBUTTON&UPDATEBUTTON=" +
        "&RequestManager1-Command=" + HttpUtility.UrlEncode(HttpUtility.HtmlEncode(requests)));
    }

    [Fact]
    public void PostedRequestInvokesTheMethodAndCallsBack()
    {
      string delta = PostRequests("[{\"target\":\"\\\"control\\\"\",\"requestID\":\"\\\"r7\\\"\",\"UniqueID\":\"\\\"Target\\\"\"," +
        "\"MethodName\":\"\\\"Describe\\\"\",\"Argument0\":\"3\",\"Argument1\":\"[\\\"a<b\\\",\\\"c\\\"]\"}]");
      Assert.Contains("Lanlafen.Utils.OnReady(function(){" +
        "var v0=Lanlafen.RequestManager.Instance.getRequest(\"r7\").options.methodCallback;if(v0){v0(\"3:a\\u003cb,c:r7\");};", delta);
    }

    [Fact]
    public void RequestManagerInAUserControlLeavesPanelsUpdating()
    {
      var host = AspNetHost.Create(null, "Managers.ascx", "<%@ Control Language='C#' %>\n" +
        "<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web.Controls' TagPrefix='lf' %>\n" +
        "<lf:RequestManager ID='RequestManager1' runat='server' />",
        "Default.aspx", AspNetHost.Page("<%@ Register Src='Managers.ascx' TagName='Managers' TagPrefix='t' %>" +
          "<t:Managers ID='Managers' runat='server' /><lf:UpdatePanel ID='Panel' runat='server'><ContentTemplate>" +
          "<asp:Literal ID='Text' runat='server' Text='before' /><asp:Button ID='Change' runat='server' OnClick='Change_Click' />" +
          "</ContentTemplate></lf:UpdatePanel>", "void Change_Click(object sender, EventArgs e) { Text.Text = \"after\"; }"));
      string delta = host.AsyncPostBack("Default.aspx", "ScriptManager1=Panel%7CChange&Change=Go");
      Assert.Matches("\\|updatePanel\\|Panel\\|\\s*after<input", delta);
      Assert.DoesNotContain("|error|", delta);
    }

    [Fact]
    public void RequestForMissingControlFails()
    {
      string delta = PostRequests("[{\"target\":\"\\\"control\\\"\",\"requestID\":\"\\\"r1\\\"\",\"UniqueID\":\"\\\"Nowhere\\\"\"," +
        "\"MethodName\":\"\\\"Describe\\\"\"}]");
      Assert.Contains("Request processing failed : Control 'Nowhere' is not found", HttpUtility.HtmlDecode(delta));
      Assert.DoesNotContain("getRequest", delta);
    }
  }
}
