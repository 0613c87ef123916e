/*
 * Builds one script expression from a format string. The parser splits the string into fragments;
 * argument fragments are replaced by the given script objects, and all other fragments become
 * native script text.
 */
using System;
using Lanlafen.Utilities;

namespace Lanlafen.Web.Scripting
{
  internal class FormatExpression : JsObject
  {
    private readonly JsObject[] expressionArgs;

    protected override void Render(JavaScriptWriter writer)
    {
      // Fragments are written back to back in parse order.
      if (expressionArgs != null) {
        for (int i = 0; i < expressionArgs.Length; i++)
          expressionArgs[i].RenderExpression(writer);
      }
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      if (expressionArgs != null) {
        for (int i = 0; i < expressionArgs.Length; i++) {
          JsObject fragment = expressionArgs[i];
          fragment.VisitBy(visitor);
        }
      }
    }

    internal FormatExpression(Js js, string format, params JsObject[] args) : base(js)
    {
      FormatParser parser = new FormatParser();
      parser.ExpressionToParse = format;
      parser.Parse();

      int fragmentCount = parser.Fragments.Count;
      expressionArgs = new JsObject[fragmentCount];
      for (int i = 0; i < fragmentCount; i++) {
        FormatExpressionFragment fragment = parser.Fragments[i];
        if (fragment.Type == FormatExpressionFragmentType.Argument) {
          // The token is parsed as an index into args, so a non-numeric token throws
          // FormatException and one outside 0 to args.Length - 1 throws IndexOutOfRangeException.
          expressionArgs[i] = args[int.Parse(fragment.Token)];
        }
        else {
          // Going through Js.NativeExpression with no arguments also registers the text fragment
          // with the current block.
          expressionArgs[i] = js.NativeExpression(fragment.Token);
        }
      }
    }
  }
}
