/*
 * Renders a property as a constant in a JavaScript config object, stored under PropertyName and
 * passed to Js.Const with the Optimize flag. The static constructor runs once for each closed
 * TValue. When TValue is an enum or a nullable enum, it reads the enum's static fields into a
 * dictionary from value to JSON value and stores a lookup delegate in jsonFormatter; for any other
 * type that field stays null. Render then sends either the looked-up value or the raw value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Lanlafen.Web.Controls
{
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

    public override TValue Merge(TValue ownValue, TValue containerValue)
    {
      // The container value is ignored, so a value set on this property always wins.
      return ownValue;
    }

    private static Dictionary<TValue, object> GetValues(Type enumType)
    {
      var jsonValues = new Dictionary<TValue, object>();
      foreach (var field in enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
        var attributes = (JsonValueAttribute[])field.GetCustomAttributes(typeof(JsonValueAttribute), false);
        object jsonValue;
        if (attributes.Length != 0)
          jsonValue = attributes[0].Value;
        else
          jsonValue = (TValue)field.GetValue(null);
        // Keyed by the field's value, so when two fields share a value the one enumerated last
        // decides the output.
        jsonValues[(TValue)field.GetValue(null)] = jsonValue;
      }
      return jsonValues;
    }

    static ConstProperty()
    {
      var type = typeof (TValue);
      if (type.IsGenericType && type.GetGenericTypeDefinition()==typeof(Nullable<>)) {
        var nullableConverter = new NullableConverter(type);
        var underlyingType = nullableConverter.UnderlyingType;
        if (underlyingType.IsEnum) {
          var jsonValues = GetValues(underlyingType);
          jsonFormatter = v => {
            // A null nullable enum renders as null.
            if (v!=null) {
              object jsonValue;
              if (jsonValues.TryGetValue(v, out jsonValue))
                return jsonValue;
              return null;
            }
            return null;
          };
        }
      }
      else if (type.IsEnum) {
        var jsonValues = GetValues(type);
        jsonFormatter = v => {
          object jsonValue;
          if (jsonValues.TryGetValue(v, out jsonValue))
            return jsonValue;
          // A value matching no declared field, such as an integer cast to the enum, renders as
          // null.
          return null;
        };
      }
    }
  }
}
