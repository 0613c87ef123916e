/*
 * Implemented by objects that write script when a TSection renders.
 */
namespace Lanlafen.Web.Controls
{
  public interface IJsSectionRenderer<TSection>
  {
    void OnRender(TSection section);
  }
}
