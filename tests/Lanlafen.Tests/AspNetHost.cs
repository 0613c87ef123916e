/*
 * Runs an ASP.NET application in-process for tests. Create builds a fresh temporary site with the
 * test run's assemblies, a web.config and the given pages, then starts the host in a new
 * application domain. Get and Post push requests through HttpRuntime and return the response text.
 * One cookie string, shared by all requests of a host, carries the cookie from each response into
 * the next request.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace Lanlafen.Tests
{
  /// <summary>
  /// Serves pages of a site folder in-process through ASP.NET (HOST.md). The site gets this
  /// folder's assemblies in its bin and the pages a test writes.
  /// </summary>
  public class AspNetHost : MarshalByRefObject
  {
    private static readonly string tempPath = Path.GetTempPath();
    /// <summary>
    /// Holds the name=value part of the latest Set-Cookie header, sent back as the Cookie header;
    /// null until a response sets one.
    /// </summary>
    private string cookie;

    public static AspNetHost Create(string webConfig, params string[] namesAndPages)
    {
      // A new unique folder for each call keeps the sites of separate tests apart.
      string site = Path.Combine(tempPath, "lanlafen-site-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(site, "bin"));
      Directory.CreateDirectory(Path.Combine(site, "tmp"));
      // Sets TMPDIR for the whole process, pointing it at the site's own tmp folder.
      Environment.SetEnvironmentVariable("TMPDIR", Path.Combine(site, "tmp"));
      // Every assembly beside the test run goes into bin, so the site can load Lanlafen.Web and
      // this test assembly that the pages register.
      foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
        File.Copy(dll, Path.Combine(site, "bin", Path.GetFileName(dll)));
      File.WriteAllText(Path.Combine(site, "web.config"), webConfig ?? "<configuration/>");
      // Arguments come as name, content pairs: ("Default.aspx", page) writes one file; an odd
      // count throws when the last name has no content.
      for (int i = 0; i < namesAndPages.Length; i += 2)
        File.WriteAllText(Path.Combine(site, namesAndPages[i]), namesAndPages[i + 1]);
      // The host object lives in the new domain and the caller holds a proxy to it, which needs
      // the MarshalByRefObject base.
      return (AspNetHost) ApplicationHost.CreateApplicationHost(typeof (AspNetHost), "/", site);
    }

    /// <summary>
    /// A test page: the tag prefixes t (this assembly) and lf (Lanlafen.Web), the server script,
    /// then a form with a ScriptManager, the JsManager, a StateManager and an UpdateManager.
    /// </summary>
    public static string Page(string body, string script = "", string jsManagerAttributes = "")
    {
      return "<%@ Page Language='C#' %>\n" +
        "<%@ Register Assembly='Lanlafen.Tests' Namespace='Lanlafen.Tests' TagPrefix='t' %>\n" +
        "<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web.Controls' TagPrefix='lf' %>\n" +
        "<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web.Forms.UI' TagPrefix='lf' %>\n" +
        "<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web' TagPrefix='lf' %>\n" +
        "<%@ Register Assembly='Lanlafen.Web' Namespace='Lanlafen.Web.Deployment' TagPrefix='lf' %>\n" +
        "<%@ Import Namespace='Lanlafen.Web.Controls' %>\n" +
        "<script runat='server'>" + script + "</script>\n" +
        "<html><head runat='server'><title>t</title></head><body><form id='form1' runat='server'>\n" +
        "<asp:ScriptManager ID='ScriptManager1' runat='server' />\n" +
        "<lf:JsManager ID='JsManager1' runat='server' " + jsManagerAttributes + "/>\n" +
        "<lf:StateManager ID='StateManager1' runat='server' />\n" +
        "<lf:UpdateManager ID='UpdateManager1' runat='server' />\n" + body + "\n</form></body></html>";
    }

    /// <summary>
    /// Loads the page, then posts it back asynchronously with its hidden fields and the given
    /// url-encoded fields.
    /// </summary>
    public string AsyncPostBack(string page, string fields)
    {
      // __ASYNCPOST=true marks the post as an ASP.NET AJAX partial postback.
      string form = fields + "&__ASYNCPOST=true";
      // Only hidden inputs with type, name, id and value in this exact order are matched; each
      // value is URL-encoded before it is appended.
      foreach (Match field in Regex.Matches(Get(page), "<input type=\"hidden\" name=\"(\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
        form += "&" + field.Groups[1].Value + "=" + HttpUtility.UrlEncode(field.Groups[2].Value);
      return Post(page, form);
    }

    public string Get(string page, string query = "")
    {
      return Send(new Request(this, page, query, null));
    }

    /// <summary>
    /// Posts the form fields, given url-encoded, with the session cookie of earlier responses.
    /// </summary>
    public string Post(string page, string form)
    {
      return Send(new Request(this, page, "", form));
    }

    private string Send(Request request)
    {
      HttpRuntime.ProcessRequest(request);
      // Flushes the writer that the request's output went into before its text is read.
      request.Output.Flush();
      return request.Output.ToString();
    }

    public override object InitializeLifetimeService()
    {
      // A null lease keeps the remoting proxy from expiring during long tests.
      return null;
    }

    private class Request : SimpleWorkerRequest
    {
      private readonly AspNetHost host;
      private readonly byte[] body;
      public readonly StringWriter Output;

      public override string GetHttpVerbName()
      {
        // Any body, even an empty one, makes the request a POST.
        return body == null ? "GET" : "POST";
      }

      public override string GetKnownRequestHeader(int index)
      {
        if (index == HeaderCookie)
          return host.cookie;
        if (body != null && index == HeaderContentType)
          return "application/x-www-form-urlencoded; charset=utf-8";
        // Content-Length counts the UTF-8 bytes, not the characters of the form.
        if (body != null && index == HeaderContentLength)
          return body.Length.ToString();
        return base.GetKnownRequestHeader(index);
      }

      public override byte[] GetPreloadedEntityBody()
      {
        return body;
      }

      public override bool IsEntireEntityBodyIsPreloaded()
      {
        return body != null;
      }

      public override void SendKnownResponseHeader(int index, string value)
      {
        // Only the text before the first ';' is kept, dropping attributes such as path; a later
        // cookie replaces the earlier one.
        if (index == HeaderSetCookie)
          host.cookie = value.Split(';')[0];
        base.SendKnownResponseHeader(index, value);
      }

      public override void SendUnknownResponseHeader(string name, string value)
      {
        if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
          host.cookie = value.Split(';')[0];
        base.SendUnknownResponseHeader(name, value);
      }

      public Request(AspNetHost host, string page, string query, string form)
        : this(host, page, query, form == null ? null : Encoding.UTF8.GetBytes(form), new StringWriter())
      {
      }

      private Request(AspNetHost host, string page, string query, byte[] body, StringWriter output)
        : base(page, query, output)
      {
        this.host = host;
        this.body = body;
        Output = output;
      }
    }
  }
}
