/*
 * Builds InvalidOperationException instances with formatted messages and returns them instead of
 * throwing, so each caller writes the throw itself.
 */
using System;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// Creates the exceptions the library throws.
  /// </summary>
  public static class ExceptionUtility
  {
    public static Exception PropertyNotInitialized(object owner, string propertyName)
    {
      // The owner goes through string.Format, so the message shows its ToString result.
      return new InvalidOperationException(string.Format("Property {0} of {1} is not initialized.", propertyName, owner));
    }

    public static Exception InvalidOperationException(string format, params object[] args)
    {
      return new InvalidOperationException(string.Format(format, args));
    }
  }
}
