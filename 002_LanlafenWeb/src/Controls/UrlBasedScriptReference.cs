namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A script reference with a fixed URL.
  /// </summary>
  public class UrlBasedScriptReference : JScriptReference
  {
    public string Url { get; set; }

    public override string GetUrl(JsManager jsManager)
    {
      return Url;
    }
  }
}
