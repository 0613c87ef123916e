namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A script embedded in this assembly as a web resource.
  /// </summary>
  public class EmbeddedScriptReference : JScriptReference
  {
    private readonly string resourceName;

    public override string GetUrl(JsManager jsManager)
    {
      return jsManager.Page.ClientScript.GetWebResourceUrl(typeof (EmbeddedScriptReference), resourceName);
    }

    public EmbeddedScriptReference(string resourceName)
    {
      this.resourceName = resourceName;
    }
  }
}
