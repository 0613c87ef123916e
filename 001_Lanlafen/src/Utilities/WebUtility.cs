using System.Web.UI;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// A set of utility methods for ASP.NET controls.
  /// </summary>
  public static class WebUtility
  {
    /// <summary>
    /// Finds the control with the specified ID inside the naming container.
    /// </summary>
    /// <returns>The control, or <see langword="null"/> if none is found.</returns>
    public static T FindControl<T>(Control namingContainer, string id) where T : Control
    {
      return namingContainer.FindControl(id) as T;
    }
  }
}
