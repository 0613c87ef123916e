/*
 * Represents a JavaScript binary expression built from two operand expressions and an operator
 * kind, written as left operand, operator token and right operand with no spaces added. The
 * visitor pass walks both operands in order, and rendering goes through each operand's
 * RenderExpression, so an operand promoted to a generated variable is written by its variable
 * name.
 */
namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Defines binary operators
  /// </summary>
  public class BinaryOperator : JsObject
  {
    private readonly JsObject left;
    private readonly JsObject right;
    /// <summary>
    /// Unlike the operands, the operator can be changed after construction, and a new value takes
    /// effect at the next render.
    /// </summary>
    private BinaryOperatorType opType;

    /// <summary>
    /// Gets the left operator.
    /// </summary>
    public JsObject Left
    {
      get { return left; }
    }

    /// <summary>
    /// Gets the right operator.
    /// </summary>
    public JsObject Right
    {
      get { return right; }
    }

    /// <summary>
    /// Gets or sets the operator type.
    /// </summary>
    public BinaryOperatorType Operator
    {
      get { return opType; }
      set { opType = value; }
    }
    
    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      left.VisitBy(visitor);
      right.VisitBy(visitor);
    }

    /// <inheritdoc />
    protected override void Render(JavaScriptWriter writer)
    {
      // For example, Add over operands rendering as a and b writes a+b; no parentheses are written
      // here, so precedence depends on what the operands themselves render.
      left.RenderExpression(writer);
      switch (opType) {
      case BinaryOperatorType.Add:
        writer.Write('+');
        break;
      case BinaryOperatorType.Assign:
        writer.Write('=');
        break;
      case BinaryOperatorType.BitwiseAnd:
        writer.Write('&');
        break;
      case BinaryOperatorType.BitwiseOr:
        writer.Write('|');
        break;
      case BinaryOperatorType.BooleanAnd:
        writer.Write("&&");
        break;
      case BinaryOperatorType.BooleanOr:
        writer.Write("||");
        break;
      case BinaryOperatorType.Divide:
        writer.Write('/');
        break;
      case BinaryOperatorType.GreaterThan:
        writer.Write('>');
        break;
      case BinaryOperatorType.GreaterThanOrEqual:
        writer.Write(">=");
        break;
      case BinaryOperatorType.IdentityEquality:
        writer.Write("===");
        break;
      case BinaryOperatorType.IdentityInequality:
        writer.Write("!==");
        break;
      case BinaryOperatorType.LessThan:
        writer.Write('<');
        break;
      case BinaryOperatorType.LessThanOrEqual:
        writer.Write("<=");
        break;
      case BinaryOperatorType.Modulus:
        writer.Write('%');
        break;
      case BinaryOperatorType.Multiply:
        writer.Write('*');
        break;
      case BinaryOperatorType.Subtract:
        writer.Write('-');
        break;
      case BinaryOperatorType.ValueEquality:
        writer.Write("==");
        break;
      // Any operator value without a case here, such as an undefined enum value cast in, throws
      // and aborts the whole render.
      default:
        throw new System.Exception("Unknown operator type");
      }
      right.RenderExpression(writer);
    }

    /// <inheritdoc />
    internal BinaryOperator(Js js, JsObject left, JsObject right, BinaryOperatorType opType)
      : base(js)
    {
      this.left = left;
      this.right = right;
      this.opType = opType;
    }
  }
}
