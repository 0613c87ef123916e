using System.Web;
using System.Web.SessionState;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Serves <c>~/JsManagerScripts.axd?script_id=...</c>: the script that a <see cref="JsManager"/>
  /// in <see cref="JsRenderMode.Reference"/> mode kept in the session during an async postback.
  /// Map it in web.config under system.web/httpHandlers.
  /// </summary>
  public class JsManagerScriptsHandler : IHttpHandler, IRequiresSessionState
  {
    public bool IsReusable
    {
      get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
      string scriptId = context.Request.QueryString["script_id"];
      var script = scriptId == null ? null : context.Session[scriptId] as string;
      if (script == null) {
        context.Response.StatusCode = 404;
        return;
      }
      context.Response.ContentType = "text/javascript";
      context.Response.Write(script);
    }
  }
}
