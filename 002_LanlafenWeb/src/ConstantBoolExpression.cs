using Lanlafen.Web.Scripting;

namespace Lanlafen.Web
{
  ///<summary>
  /// Constant boolean value expression.
  ///</summary>
  public class ConstantBoolExpression : ConstantExpressionBase
  {
    private readonly bool value;

    ///<summary>
    /// Gets value.
    ///</summary>
    public bool Value
    {
      get { return value; }
    }

    protected override void Render(JavaScriptWriter writer)
    {
      // Writes JavaScript literals "true" and "false"; bool.ToString would give "True" and
      // "False", which JavaScript does not accept.
      writer.Write(value ? "true" : "false");
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    /// <param name="js">A <see cref="Js"/> instance this expression is constructed for.</param>
    /// <param name="value">A value of this expression.</param>
    /// <param name="optimized"><see langword="true"/> if a call to <see cref="Js.Const(object,bool)"/> returns optimized instance.</param>
    public ConstantBoolExpression(Js js, bool value, bool optimized)
      : base(optimized, js)
    {
      this.value = value;
    }

    /// <summary>
    /// This overload always passes false as the optimized flag to the base.
    /// </summary>
    internal ConstantBoolExpression(Js js, bool value)
      : base(false, js)
    {
      this.value = value;
    }
  }
}
