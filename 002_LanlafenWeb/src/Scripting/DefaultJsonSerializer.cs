namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// The constant serializer of <c>new Js()</c>: writes a constant as a JavaScript literal, the
  /// JSON text that <see cref="Lanlafen.JsonSerializer.JsonSerializer"/> gives.
  /// </summary>
  internal class DefaultJsonSerializer : IConstantSerializer
  {
    private readonly Lanlafen.JsonSerializer.JsonSerializer serializer = new Lanlafen.JsonSerializer.JsonSerializer();

    public void Serialize(object o, JavaScriptWriter targetWriter)
    {
      targetWriter.Write(serializer.Serialize(o));
    }
  }
}
