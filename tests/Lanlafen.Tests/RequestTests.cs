/*
 * Tests calls from client script to server methods through RequestManager. A posted command names
 * a control and a ClientVisible method, its arguments arrive as JSON texts converted to the
 * parameter types, and the result returns as a call to the request's methodCallback. Other tests
 * cover the client stub Proxy renders, the failure messages, and a RequestManager inside a user
 * control not disturbing ordinary panel updates.
 */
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
    [Lanlafen.Web.ClientVisible]
    public string Describe(Request request, int count, List<string> names)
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
      // Posts to the RequestManager1UPDPANEL panel through UPDATEBUTTON. The command is
      // HTML-encoded and then URL-encoded for the form body.
      return host.AsyncPostBack("Default.aspx", "ScriptManager1=RequestManager1UPDPANEL%7CUPDATEBUTTON&UPDATEBUTTON=" +
        "&RequestManager1-Command=" + HttpUtility.UrlEncode(HttpUtility.HtmlEncode(requests)));
    }

    [Fact]
    public void PostedRequestInvokesTheMethodAndCallsBack()
    {
      // Every value is itself a JSON text, so strings are quoted twice. For example, requestID is
      // "\"r7\"", while Argument0 is the number 3 and Argument1 a JSON array.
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
      // The panel must re-render with "after", and the delta must hold no error entry.
      Assert.Matches("\\|updatePanel\\|Panel\\|\\s*after<input", delta);
      Assert.DoesNotContain("|error|", delta);
    }

    [Fact]
    public void ProxyPassesTheClientsArgumentsAndCallback()
    {
      var host = AspNetHost.Create(null, "Default.aspx", AspNetHost.Page("<lf:RequestManager ID='RequestManager1' runat='server' />" +
        "<t:Describer ID='Target' runat='server' /><lf:Proxy ID='Remote' runat='server' />", "void Page_Init(object sender, EventArgs e) { Remote.Target = Target; }"));
      // The stub copies the first two client arguments into params and passes the third as the
      // callback.
      Assert.Contains("v0.params.MethodName=\"Describe\";v0.params.Argument0=v1[0];v0.params.Argument1=v1[1];" +
        "v0.options.methodCallback=v1[2];v0.send();", host.Get("Default.aspx"));
    }

    [Fact]
    public void RequestForMissingControlOrHiddenMethodFails()
    {
      string delta = PostRequests("[{\"target\":\"\\\"control\\\"\",\"requestID\":\"\\\"r1\\\"\",\"UniqueID\":\"\\\"Nowhere\\\"\"," +
        "\"MethodName\":\"\\\"Describe\\\"\"}]");
      // The delta HTML-encodes the message, hence HtmlDecode. A failed request never reaches a
      // callback.
      Assert.Contains("Request processing failed : Control 'Nowhere' is not found", HttpUtility.HtmlDecode(delta));
      Assert.DoesNotContain("getRequest", delta);
      // ToString exists but isn't ClientVisible and Nothing doesn't exist at all, yet both get the
      // same message.
      foreach (string method in new[] {"ToString", "Nothing"}) {
        delta = PostRequests("[{\"target\":\"\\\"control\\\"\",\"requestID\":\"\\\"r2\\\"\",\"UniqueID\":\"\\\"Target\\\"\"," +
          "\"MethodName\":\"\\\"" + method + "\\\"\"}]");
        Assert.Contains("Method " + method + " is not found at Lanlafen.Tests.Describer or is not marked ClientVisible.", HttpUtility.HtmlDecode(delta));
        Assert.DoesNotContain("getRequest", delta);
      }
    }
  }
}
