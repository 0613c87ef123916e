/*
 * Writes a constant object as script text through a JavaScriptWriter.
 */
namespace Lanlafen.Web.Scripting
{
  public interface IConstantSerializer
  {
    void Serialize(object o, JavaScriptWriter targetWriter);
  }
}
