namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Javascript function definition.
  /// </summary>
  public class JsFunction : JsObject
  {
    /// <summary>
    /// Renders the function invocation.
    /// </summary>
    /// <param name="arguments">Invocation arguments.</param>
    public JsObject Invoke(params JsObject[] arguments)
    {
      // Uses window as this, rendering a call of the form f.apply(window, [args]).
      return Apply(Js.NativeExpression("window"), arguments);
    }

    /// <summary>
    /// Renders the function invocation.
    /// </summary>
    /// <param name="instance">The instance that is used in scope of the 
    /// function calling.</param>
    /// <param name="arguments">Invocation arguments.</param>
    public JsObject Apply(JsObject instance, params JsObject[] arguments)
    {
      // The arguments are passed as one array literal, the form apply expects.
      return Call("apply", instance, Js.Array(arguments));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsFunction"/> class.
    /// </summary>
    /// <param name="expression">The inner expression that represents a function.</param>
    public JsFunction(JsObject expression)
      : base(expression)
    {
    }
  }
}
