/*
 * Binary operators for building script expressions: arithmetic, assignment, identity and value
 * comparison, bitwise and boolean.
 */
namespace Lanlafen.Web.Scripting
{
  public enum BinaryOperatorType
  {
    Add,
    Subtract,
    Multiply,
    Divide,
    Modulus,
    Assign,
    IdentityInequality,
    IdentityEquality,
    ValueEquality,
    BitwiseOr,
    BitwiseAnd,
    BooleanOr,
    BooleanAnd,
    LessThan,
    LessThanOrEqual,
    GreaterThan,
    GreaterThanOrEqual
  }
}
