/*
 * Parses the route format in Input into Output by recursive descent. Plain text, {name} parameters
 * and parenthesised groups with an optional + or * suffix become nodes, collected by an
 * accumulator. Parse first looks for a leading {name}// prefix that names the parent route
 * parameter. At top level, a // followed by {name} sets the child route parameter. Both Input and
 * Output must be set before Parse is called; an unterminated parameter or group throws.
 */
using System;
using System.Linq;
using System.Text;

namespace Lanlafen.Web.Routing
{
  internal class RouteFormatPathParser
  {
    public ParserInputString Input;
    public ParsedRoutePathFormat Output;

    public void Parse()
    {
      var c = Input.MoveNext();
      if (c == '{') {
        var parameterNode = ParseParameter();
        var delimiter = Input.MoveNext(2);
        if (delimiter == "//")
          Output.ParentRouteParameter = parameterNode.ParameterName;
        else
          Input.index = 0;
      }
      else {
        // Undoes the read of the first character. For an empty string MoveNext returned null and
        // the index stayed at 0, so this step does nothing.
        Input.MovePrev();
      }
      Output.Body = ParseNode(null);
    }

    private RouteFormatParameterNode ParseParameter()
    {
      var sb = new StringBuilder();
      while(true) {
        var c = Input.MoveNext();
        if (c == null)
          throw new InvalidOperationException("Unexpected end of string.");
        if (c == '}') {
          return new RouteFormatParameterNode {
            ParameterName = sb.ToString()
          };
        }
        else {
          sb.Append(c);
        }
      }
    }

    private RouteFormatBracketsNode ParseBrackets()
    {
      return new RouteFormatBracketsNode {
        InnerNode = ParseNode(')')
      };
    }

    private RouteFormatNode ParseNode(char? terminal)
    {
      var accumulator = new RouteFormatNodeAccumulator();
      StringBuilder sb = null;
      while (true) {
        var c = Input.MoveNext();
        if (c == terminal) {
          if (sb!=null)
            accumulator.Add(new RouteFormatPlainTextNode {Text = sb.ToString()});
          // An empty format or "()" gives an empty text node rather than null.
          return accumulator.GetNode() ?? new RouteFormatPlainTextNode {Text = string.Empty};
        }
        if (c == null) {
          throw new InvalidOperationException("Unexpected end of string.");
        }
        if (c=='{') {
          if (sb!=null)
            accumulator.Add(new RouteFormatPlainTextNode {Text = sb.ToString()});
          var parameterNode = ParseParameter();
          accumulator.Add(parameterNode);
          sb = null;
        }
        else if (c == '(') {
          if (sb!=null)
            accumulator.Add(new RouteFormatPlainTextNode {Text = sb.ToString()});
          var bracketsNode = ParseBrackets();
          accumulator.Add(bracketsNode);
          sb = null;
          c = Input.MoveNext();
          // When a group ends the string, c is null and Option keeps its default, ZeroOrOne.
          if (c!=null) {
            if (c=='+')
              bracketsNode.Option = RouteFormatBracketsOption.OneOrMore;
            else if (c=='*')
              bracketsNode.Option = RouteFormatBracketsOption.ZeroOrMore;
            else {
              bracketsNode.Option = RouteFormatBracketsOption.ZeroOrOne;
              Input.MovePrev();
            }
          }
        }
        else if (c == '/' && terminal==null) {
          c = Input.MoveNext();
          // A trailing single '/' reads null, which equals the top-level terminal, so "a/" parses
          // as the text "a".
          if (c!=terminal) {
            if (c == '/') {
              c = Input.MoveNext();
              if (c=='{') {
                Output.ChildRouteParameter = ParseParameter().ParameterName;
              }
              else {
                throw new InvalidOperationException(
                  string.Format("Invalid character at {0}, expected '{{'", Input.index));
              }
            }
            else {
              if (sb == null)
                sb = new StringBuilder();
              sb.Append('/');
              // Pushes back the character after '/' so that it is handled normally; in "a/{x}",
              // the '{' is read again as the start of a parameter.
              Input.MovePrev();
            }
          }
        }
        else {
          if (sb == null)
            sb = new StringBuilder();
          sb.Append(c);
        }
      }
    }
  }
}
