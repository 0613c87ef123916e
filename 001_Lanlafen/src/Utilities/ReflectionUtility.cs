/*
 * Compiles expression trees into delegates that read properties and fields, write properties and
 * call parameterless constructors, typed as object so callers need no compile-time type. Each
 * method calls Compile on every use, so callers that access a member often should keep the
 * returned delegate.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// Builds compiled delegates for reflection access, public or not.
  /// </summary>
  public static class ReflectionUtility
  {
    /// <summary>
    /// Determines whether the specified type is <see cref="Nullable{T}"/>.
    /// </summary>
    public static bool IsNullable(Type type)
    {
      // GetUnderlyingType gives the wrapped type only for a closed Nullable<T>: int? gives int and
      // so true, while int or string gives null and so false.
      return Nullable.GetUnderlyingType(type) != null;
    }

    public static Func<object, object> CreatePropertyGetter(this PropertyInfo property)
    {
      var target = Expression.Parameter(typeof (object), "target");
      // Inside the delegate the target is cast to the declaring type and the result boxed to
      // object, so a target of another type fails with InvalidCastException when the delegate
      // runs.
      return Expression.Lambda<Func<object, object>>(
        Expression.Convert(Expression.Property(Convert(target, property.DeclaringType), property), typeof (object)),
        target).Compile();
    }

    public static Func<TObject, TResult> CreatePropertyGetter<TObject, TResult>(PropertyInfo property)
    {
      var target = Expression.Parameter(typeof (TObject), "target");
      return Expression.Lambda<Func<TObject, TResult>>(
        Expression.Convert(Expression.Property(Convert(target, property.DeclaringType), property), typeof (TResult)),
        target).Compile();
    }

    public static Func<object, object> CreateFieldGetter(FieldInfo field)
    {
      var target = Expression.Parameter(typeof (object), "target");
      return Expression.Lambda<Func<object, object>>(
        Expression.Convert(Expression.Field(Convert(target, field.DeclaringType), field), typeof (object)),
        target).Compile();
    }

    public static Action<object, object> CreatePropertySetter(this PropertyInfo property)
    {
      var target = Expression.Parameter(typeof (object), "target");
      var value = Expression.Parameter(typeof (object), "value");
      // The value is cast or unboxed to the property type inside the delegate, so a value of a
      // mismatching type fails only when the setter is invoked.
      return Expression.Lambda<Action<object, object>>(
        Expression.Assign(
          Expression.Property(Convert(target, property.DeclaringType), property),
          Expression.Convert(value, property.PropertyType)),
        target, value).Compile();
    }

    /// <summary>
    /// Creates a delegate that calls the public parameterless constructor of the type.
    /// </summary>
    /// <exception cref="InvalidOperationException">The type has no public parameterless constructor.</exception>
    public static Func<object> CreateConstructor(this Type type)
    {
      // Abstract types are rejected even when they declare a public parameterless constructor,
      // since they cannot be instantiated.
      if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
        throw new InvalidOperationException(
          string.Format("Type {0} has no public parameterless constructor.", type));
      return Expression.Lambda<Func<object>>(Expression.New(type)).Compile();
    }

    private static Expression Convert(Expression expression, Type type)
    {
      // The conversion is skipped when the types already match, such as an object parameter for a
      // member declared on object, so no redundant cast enters the tree.
      return expression.Type == type ? expression : Expression.Convert(expression, type);
    }
  }
}
