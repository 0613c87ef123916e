using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Property written as a script constant; enum values go through JsonValue mappings.
  /// </summary>
  public class ConstProperty<TValue>: Property<TValue>
  {
    private static readonly Func<TValue, object> jsonFormatter;
    private string propertyName;
    private bool optimize;

    public string PropertyName
    {
      get { return propertyName; }
      set { propertyName = value; }
    }

    public bool Optimize
    {
      get { return optimize; }
      set { optimize = value; }
    }

    public override void Render(PropertyRenderArgs<TValue> args)
    {
      if (jsonFormatter != null)
        args.TargetConfig.Add(PropertyName, args.Js.Const(jsonFormatter.Invoke(args.Value), Optimize));
      else
        args.TargetConfig.Add(PropertyName, args.Js.Const(args.Value, Optimize));
    }

    /// <summary>
    /// The own value always wins; the container value is ignored.
    /// </summary>
    public override TValue Merge(TValue ownValue, TValue containerValue)
    {
      return ownValue;
    }

    /// <summary>
    /// Maps each enum value to its JsonValue, or to itself if the field has none. Where two fields
    /// share a value, the later field's entry is kept.
    /// </summary>
    private static Dictionary<TValue, object> GetValues(Type enumType)
    {
      var enumNames = new Dictionary<TValue, object>();
      foreach (var fi in enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
        var attribute = (JsonValueAttribute[])fi.GetCustomAttributes(typeof(JsonValueAttribute), false);
        object valueName;
        if (attribute.Length != 0)
          valueName = attribute[0].Value;
        else
          valueName = (TValue)fi.GetValue(null);
        enumNames[(TValue)fi.GetValue(null)] = valueName;
      }
      return enumNames;
    }

    /// <summary>
    /// Runs once per TValue. Nullable enums map null to null; other types keep a null formatter and
    /// render as they are.
    /// </summary>
    static ConstProperty()
    {
      var type = typeof (TValue);
      if (type.IsGenericType && type.GetGenericTypeDefinition()==typeof(Nullable<>)) {
        var nc = new NullableConverter(type);
        var t = nc.UnderlyingType;
        if (t.IsEnum) {
          var enumNames = GetValues(t);
          jsonFormatter = v => {
            if (v!=null) {
              object temp;
              if (enumNames.TryGetValue(v, out temp))
                return temp;
              // A value with no matching field, such as a cast integer, renders as null.
              return null;
            }
            return null;
          };
        }
      }
      else if (type.IsEnum) {
        var enumNames = GetValues(type);
        jsonFormatter = v => {
          object temp;
          if (enumNames.TryGetValue(v, out temp))
            return temp;
          return null;
        };
      }
    }
  }
}
