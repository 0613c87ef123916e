/*
 * Pairs a member name with a script value for an object literal. Typed values become constant
 * expressions, and nulls become the shared null object from Js. IsNotStaticConstant is true for a
 * non-null script object, equals optimize in the optimize overloads, and stays false in the other
 * typed ones; OmitQuotes is the one field callers may change.
 */
namespace Lanlafen.Web.Scripting
{
  public class JsonItem
  {
    public readonly string MemberName;
    public readonly JsObject Value;
    public readonly bool IsNotStaticConstant;
    public bool OmitQuotes;

    /// <summary>
    /// Bare names are ASCII letters, with digits allowed after the first character: item2 passes,
    /// while 2item, my_name, $x, null and class need quotes.
    /// </summary>
    public static bool QuotesAreRequiredForFieldName(string property)
    {
      if (property == null)
        return true;

      // The name class consists only of letters, so it must be caught before the character loop.
      if (property == "class")
        return true;

      for (int i = 0; i < property.Length; i++) {
        char c = property[i];
        if (!
          (('a' <= c && c <= 'z')
            || ('A' <= c && c <= 'Z')
            || (i != 0 && '0' <= c && c <= '9'))) {
          return true;
        }
      }

      return false;
    }

    public JsonItem(Js js, string memberName, JsObject value)
    {
      MemberName = memberName;
      // A null object becomes the shared null constant and leaves IsNotStaticConstant false; any
      // other object is flagged.
      if (value == null) {
        Value = js.Null();
      }
      else {
        Value = value;
        IsNotStaticConstant = true;
      }
    }

    public JsonItem(Js js, string memberName, int? value)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        // Typed overloads without optimize use the two-argument constant constructors and leave
        // IsNotStaticConstant false.
        Value = new ConstantIntExpression(js, value.Value);
      }
    }

    public JsonItem(Js js, string memberName, int? value, bool optimize)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        Value = new ConstantIntExpression(js, value.Value, optimize);
      }
      // This is set even when value is null, so a missing value with optimize true is still
      // flagged while it holds the null constant.
      IsNotStaticConstant = optimize;
    }

    public JsonItem(Js js, string memberName, double? value)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        Value = new ConstantDoubleExpression(js, value.Value);
      }
    }

    public JsonItem(Js js, string memberName, double? value, bool optimize)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        Value = new ConstantDoubleExpression(js, value.Value, optimize);
      }
      IsNotStaticConstant = optimize;
    }

    public JsonItem(Js js, string memberName, bool? value)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        Value = new ConstantBoolExpression(js, value.Value);
      }
    }

    public JsonItem(Js js, string memberName, System.DateTime? value)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        Value = new ConstantDateExpression(js, value.Value);
      }
    }

    public JsonItem(Js js, string memberName, System.DateTime? value, bool optimize)
    {
      MemberName = memberName;
      if (!value.HasValue) {
        Value = js.Null();
      }
      else {
        Value = new ConstantDateExpression(js, value.Value, optimize);
      }
      IsNotStaticConstant = optimize;
    }

    public JsonItem(Js js, string memberName, string value)
    {
      MemberName = memberName;
      if (value == null) {
        Value = js.Null();
      }
      else {
        Value = new ConstantStringExpression(js, value);
      }
    }

    public JsonItem(Js js, string memberName, string value, bool optimize)
    {
      MemberName = memberName;
      if (value == null) {
        Value = js.Null();
      }
      else {
        Value = new ConstantStringExpression(js, value, optimize);
      }
      IsNotStaticConstant = optimize;
    }
  }
}
