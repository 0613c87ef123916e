using System;
using System.Linq.Expressions;

namespace Lanlafen.Core.Linq.Internals
{
  /// <summary>
  /// Creates lambda expressions, as <see cref="Expression.Lambda(Type,Expression,ParameterExpression[])"/> does.
  /// </summary>
  internal class LambdaExpressionFactory
  {
    private static readonly LambdaExpressionFactory instance = new LambdaExpressionFactory();

    public static LambdaExpressionFactory Instance
    {
      get { return instance; }
    }

    public LambdaExpression CreateLambda(Type delegateType, Expression body, ParameterExpression[] parameters)
    {
      return Expression.Lambda(delegateType, body, parameters);
    }

    /// <summary>
    /// The delegate type is inferred from the parameter types and the body type.
    /// </summary>
    public LambdaExpression CreateLambda(Expression body, ParameterExpression[] parameters)
    {
      return Expression.Lambda(body, parameters);
    }
  }
}
