namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Will be directly output to resulting script.
  /// </summary>
  public class NativeExpression : JsObject
  {
    private readonly string nativeScript;


    /// <summary>
    /// Renders current <see cref="JsObject"/> instance using <see cref="JavaScriptWriter"/>.
    /// </summary>
    /// <param name="writer">A disposable <see cref="JavaScriptWriter"/> object that is used to write to the JavaScript stream.</param>
    protected override void Render(JavaScriptWriter writer)
    {
      // Written verbatim with no escaping, so the string must already be valid JavaScript. The
      // internal constructor limits creation to this assembly.
      writer.Write(nativeScript);
    }

    internal NativeExpression(Js js, string nativeScript)
      : base(js)
    {
      this.nativeScript = nativeScript;
    }
  }
}
