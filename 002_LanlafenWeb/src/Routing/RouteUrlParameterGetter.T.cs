using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  /// <summary>
  /// Describes how to get route parameter value from instance of type <typeparamref name="TTarget"/>.
  /// </summary>
  /// <typeparam name="TTarget">The target type.</typeparam>
  public class RouteUrlParameterGetter<TTarget>
  {
    /// <summary>
    /// Gets or sets the name of the parameter.
    /// </summary>
    /// <value>
    /// The name of the parameter.
    /// </value>
    public string ParameterName { get; set; }

    /// <summary>
    /// Gets or sets the function returning the value for this parameter.
    /// </summary>
    public Func<TTarget, string> GetValue { get; set; }

    /// <summary>
    /// Gets or sets the function returning the values for this parameter.
    /// </summary>
    public Func<TTarget, IEnumerable<string>> GetValues { get; set; }
  }
}
