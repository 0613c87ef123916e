using System;
using System.Collections.Generic;
using System.Web.UI;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  ///<summary>
  /// Provides support for css initialization at client side.
  ///</summary>
  public class CssManager : Control, IJsSectionRenderer<JsStartupSection>
  {
    /// <summary>
    /// Keyed by URL, so registering the same file twice emits it once.
    /// </summary>
    private readonly Dictionary<string, string> cssReferences = new Dictionary<string, string>();
    private Js js;

    /// <summary>
    /// Gets <see cref="Scripting.Js"/> object associated with the <see cref="JsManager"/> of the current <see cref="Page"/>.
    /// </summary>
    public Js Js
    {
      get { return js ?? (js = JsManager.GetCurrent(Page).Js); }
    }

    ///<summary>
    /// Registers referenced css file for future using.
    ///</summary>
    ///<param name="cssUrl">File url to register.</param>
    public void RegisterCssReference(string cssUrl)
    {
      cssReferences[cssUrl] = cssUrl;
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      var scriptManager = System.Web.UI.ScriptManager.GetCurrent(Page);
      var isAsyncPostBack = scriptManager != null && scriptManager.IsInAsyncPostBack;
      // An async postback does not re-render the page head, so links are registered through client
      // script in the startup section instead.
      if (isAsyncPostBack)
        JsManager.GetCurrent(Page).ScriptSections.StartupSection.Add(this);
      else
        Page.PreRenderComplete += (o, a) => {
          foreach (var cssReference in cssReferences) {
            Page.Header.Controls.Add(
              new LiteralControl(string.Format("\n<link type=\"text/css\" rel=\"stylesheet\" href=\"{0}\">",
                GetClientUrl(cssReference.Value))));
          }
        };
    }

    /// <summary>
    /// Gets client-resolved file url for the specified <paramref name="url"/>.
    /// </summary>
    /// <param name="url">File location in web application root to resolve.</param>
    /// <returns>Client-resolved file url.</returns>
    public string GetClientUrl(string url)
    {
      var resolvedUrl = ResolveUrl(url);
      if (resolvedUrl.Length!=0 && resolvedUrl[0]=='/')
        return new Uri(Page.Request.Url, resolvedUrl).AbsoluteUri;
      return resolvedUrl;
    }

    #region Implementation of IJsSectionRenderer<JsStartupSection>

    public void OnRender(JsStartupSection section)
    {
      foreach (var cssReference in cssReferences)
        Js.Call("Lanlafen.Utils.registerCssLink", Js.Const(GetClientUrl(cssReference.Value)));
      // Cleared so a later render of the section does not register the links again.
      cssReferences.Clear();
    }

    #endregion

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // Items.Add throws if a second CssManager is added to the same page.
      Page.Items.Add(typeof (CssManager), this);
    }

    /// <summary>
    /// Gets the current instance for the specified page.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <returns>Instance of <see cref="CssManager" />.</returns>
    /// <exception cref="ArgumentNullException">If <paramref name="page"/> is <see langword="null"/>.</exception>
    public static CssManager GetCurrent(Page page)
    {
      if (page == null)
        throw new ArgumentNullException("page");
      // Null when no CssManager has been initialized on the page.
      return page.Items[typeof (CssManager)] as CssManager;
    }
  }
}
