/*
 * Registers a client script, on full page loads only, that rewrites outgoing ASP.NET AJAX POST
 * requests as GET requests. The script hooks the PageRequestManager's initializeRequest event. It
 * appends the form body to the URL after a G=P parameter, using & or ? depending on whether the
 * URL already has a query string, and then switches the verb to GET.
 */
using System;
using System.Web.UI;

namespace Lanlafen.Web.Deployment
{
  public class AjaxOptimizationControl : Control
  {
    /// <summary>
    /// Requests that are already GET, that have a body of 2000 characters or more, or that would
    /// produce a URL of 2000 characters or more are sent unchanged.
    /// </summary>
    private const string script =
      @"(function() {
    var pm = Sys.WebForms.PageRequestManager.getInstance();
    pm.add_initializeRequest(
      function(reqMgr, reqArgs) {
        var request = reqArgs.get_request();
        if (request.get_httpVerb()==""GET"")
          return;
        var requestBody = request.get_body();
        if (requestBody.length >= 2000)
          return;

        var requestUrl = request.get_url();
        var urlContainsParameters = false;
        for (var i = 0; i < requestUrl.length; i++) 
          if (requestUrl[i] == '?') {urlContainsParameters = true;break;}

        var newUrl;
        if (urlContainsParameters)
          newUrl = requestUrl + '&G=P&' + requestBody;
        else
          newUrl = requestUrl + '?G=P&' + requestBody
        
        if (newUrl.length < 2000) {
          request.set_url(newUrl);
          request.set_httpVerb(""GET"");
          }
      });
    })();";

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      var current = ScriptManager.GetCurrent(Page);
      // Registered only when there is no ScriptManager or the request is not an async postback, so
      // the handler is added once per full page load.
      if (current==null || !current.IsInAsyncPostBack) {
        Page.ClientScript.RegisterStartupScript(typeof (AjaxOptimizationControl),
          "AjaxOptimizationControl", script, true);
      }
    }
  }
}
