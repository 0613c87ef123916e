namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The last section: code that runs once every client object is created and initialized.
  /// </summary>
  public class JsRunSection : JavaScriptSectionBase
  {
    public JsRunSection(JsManager manager)
      : base(manager)
    {
    }
  }
}
