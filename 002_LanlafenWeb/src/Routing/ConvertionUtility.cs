#region using directives

using System;
using System.ComponentModel;
using Lanlafen.Utilities;

#endregion

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// A utility class for converting types.
  /// </summary>
  public static class ConvertionUtility
  {
    /// <summary>
    /// Convert value from <see cref="String"/> to <paramref name="targetType"/>
    /// </summary>
    /// <param name="sourceValue">Value to convert</param>
    /// <param name="targetType">Destination value type</param>
    /// <returns>Converted value</returns>
    public static object Convert(this string sourceValue, Type targetType)
    {
      // Nullable targets get their underlying type, so an empty or null source yields null instead
      // of a conversion error.
      if (ReflectionUtility.IsNullable(targetType)) {
        NullableConverter nullableConverter = new NullableConverter(targetType);
        Type underlyingType = nullableConverter.UnderlyingType;
        if (string.IsNullOrEmpty(sourceValue))
          return null;

        // Enums go through Enum.Parse, which accepts names or numeric text; ChangeType cannot
        // produce an enum from a string.
        if (underlyingType.IsEnum)
          return Enum.Parse(underlyingType, sourceValue);  
        else
          return System.Convert.ChangeType(sourceValue, underlyingType);
      }
      else {
        // Non-nullable targets have no empty-string shortcut, so empty input reaches Enum.Parse or
        // ChangeType and is rejected there.
        if (targetType.IsEnum)
          return Enum.Parse(targetType, sourceValue);  
        else
          return System.Convert.ChangeType(sourceValue, targetType);
      }
    }
  }
}
