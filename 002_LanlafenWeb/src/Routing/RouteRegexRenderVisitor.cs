/*
 * Writes a regular-expression pattern for CurrentNode into Writer as the route format tree is
 * visited, so both must be set first. A bracket node wraps what base.Visit writes in a group
 * followed by ?, + or * according to its option. Parameters known to CurrentNode become named
 * groups of one or more non-slash characters, and unknown ones write nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;

namespace Lanlafen.Web.Routing
{
  internal class RouteRegexRenderVisitor : ParsedRouteFormatVisitor
  {
    public StringBuilder Writer;
    public RouteRegexNode CurrentNode;

    public override void Visit(RouteFormatBracketsNode node)
    {
      Writer.Append('(');
      base.Visit(node);
      Writer.Append(')');
      switch (node.Option)
      {
        case RouteFormatBracketsOption.ZeroOrOne:
          Writer.Append('?');
          break;
        case RouteFormatBracketsOption.OneOrMore:
          Writer.Append('+');
          break;
        case RouteFormatBracketsOption.ZeroOrMore:
          Writer.Append('*');
          break;
      }
    }

    public override void Visit(RouteFormatParameterNode node)
    {
      RoutePathParameter parameter;
      if (CurrentNode.PathParameterNameIndex.TryGetValue(node.ParameterName, out parameter)) {
        Writer.Append("(?<");
        Writer.Append(parameter.RegexGroupName);
        Writer.Append(">[^\\/]+)");
      }
    }

    public override void Visit(RouteFormatPlainTextNode node)
    {
      // Text is lowercased and escaped; a leading '/' also matches just after a slash or at the
      // start, and a trailing '/' also matches the end.
      string plainText = Regex.Escape(node.Text.ToLowerInvariant());
      if (plainText.Length > 0 && plainText[0]=='/') {
        plainText = "((?<=\\/)|\\/|^)" + plainText.Substring(1);
      }

      if (plainText.Length > 0 && plainText[plainText.Length - 1]=='/') {
        plainText = plainText.Substring(0, plainText.Length - 1) + "(/|$)";
      }

      Writer.Append(plainText);
    }
  }
}
