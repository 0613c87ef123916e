using System;
using System.Linq;
using System.Linq.Expressions;

namespace Lanlafen.Core.Linq
{
  /// <summary>
  /// Thin static front over LambdaExpressionFactory.Instance, so callers build lambdas without
  /// touching the factory singleton directly.
  /// </summary>
  internal static class FastExpression
  {
    /// <summary>
    /// Creates a <see cref="Expression"/> that represents a lambda expression
    /// which has a body and parameters.
    /// </summary>
    /// <param name="delegateType">The type representing the delegate signature.</param>
    /// <param name="body">An <see cref="T:Expression"/>
    /// to set the <see cref="LambdaExpression.Body"/>
    /// property equal to.</param>
    /// <param name="parameters">An array of <see cref="ParameterExpression"/>
    /// elements to set the <see cref="LambdaExpression.Parameters"/> property equal to.</param>
    /// <returns>A <see cref="LambdaExpression"/>
    /// that has the <see cref="Expression.NodeType"/> property equal to <see cref="ExpressionType.Lambda"/>
    /// and the <see cref="LambdaExpression.Body"/>
    /// and <see cref="LambdaExpression.Parameters"/> properties set
    /// to the specified values.</returns>
    internal static LambdaExpression Lambda(
      Type delegateType, Expression body, params ParameterExpression[] parameters)
    {
      return Internals.LambdaExpressionFactory.Instance.CreateLambda(delegateType, body, parameters);
    }

    /// <summary>
    /// Enumerable overload; the sequence is copied to an array once and then follows the same path
    /// as the params overload. A null sequence throws from ToArray before the factory is reached.
    /// </summary>
    internal static LambdaExpression Lambda(
      Type delegateType, Expression body, System.Collections.Generic.IEnumerable<ParameterExpression> parameters)
    {
      return Internals.LambdaExpressionFactory.Instance.CreateLambda(delegateType, body, parameters.ToArray());
    }

    /// <summary>
    /// Creates a <see cref="LambdaExpression"/> that represents a lambda expression
    /// which has a body and parameters.
    /// </summary>
    /// <param name="body">An <see cref="T:Expression"/>
    /// to set the <see cref="LambdaExpression.Body"/>
    /// property equal to.</param>
    /// <param name="parameters">An array of <see cref="ParameterExpression"/>
    /// elements to set the <see cref="LambdaExpression.Parameters"/>
    /// property equal to.</param>
    /// <returns>A <see cref="LambdaExpression"/>
    /// that has the <see cref="Expression.NodeType"/> property equal to
    /// <see cref="ExpressionType.Lambda"/> and the <see cref="LambdaExpression.Body"/> and
    /// <see cref="LambdaExpression.Parameters"/> properties set
    /// to the specified values.</returns>
    internal static LambdaExpression Lambda(Expression body, params ParameterExpression[] parameters)
    {
      // No delegate type is passed here, so choosing the delegate signature is left to the
      // factory.
      return Internals.LambdaExpressionFactory.Instance.CreateLambda(body, parameters);
    }

    /// <summary>
    /// Same as the params overload without a delegate type; the sequence is materialized with
    /// ToArray first, and a null sequence throws there.
    /// </summary>
    internal static LambdaExpression Lambda(
      Expression body, System.Collections.Generic.IEnumerable<ParameterExpression> parameters)
    {
      return Internals.LambdaExpressionFactory.Instance.CreateLambda(body, parameters.ToArray());
    }
  }
}
