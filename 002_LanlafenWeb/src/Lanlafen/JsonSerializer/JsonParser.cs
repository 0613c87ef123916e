/*
 * Recursive-descent JSON reader over a JavaScriptString cursor that builds a JsonToken tree.
 * Objects become TokenItems lists, arrays become List, and everything else becomes a text Value.
 * The static Parse makes an instance, reads one root value and rejects trailing non-whitespace.
 * Nested calls pass the current depth so the limit can be enforced. All errors surface as
 * ArgumentException. Besides standard JSON it accepts single-quoted strings and unquoted words,
 * including unquoted member names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Lanlafen.JsonSerializer
{
  public class JsonParser
  {
    private int depthLimit;
    private JavaScriptString inputString;

    public static JsonToken Parse(string inputString, int depthLimit)
    {
      var parser = new JsonParser(inputString, depthLimit);
      JsonToken result = parser.Parse(0);
      // Anything left after the root value, such as the ']' in "1]", is rejected here.
      char? nextChar = parser.inputString.GetNextNonEmptyChar();
      if (nextChar.HasValue) {
        parser.inputString.MovePrev();
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
          "Invalid JSON primitive: {0}.", parser.inputString));
      }
      return result;
    }

    private JsonToken Parse(int depth)
    {
      // Every call counts as one level, scalars included: "[1]" reaches depth 2 (array, then its
      // item), so it fails with a limit of 1.
      depth++;
      if (depth > depthLimit)
        throw new ArgumentException(inputString.GetDebugString("RecursionLimit exceeded."));

      JsonToken result = null;
      char? c = inputString.GetNextNonEmptyChar();
      if (c == '{')
        result = ParseTokenItems(depth);
      if (c == '[')
        result = ParseArray(depth);
      if (c != '{' && c != '[') {
        inputString.MovePrev();
        result = ParseValue();
      }
      return result;
    }

    private void AppendCharToBuilder(char? c, StringBuilder sb)
    {
      if (c == '"' || c == '\'' || c == '/')
        sb.Append(c.Value);
      else if (c == 'b')
        sb.Append('\b');
      else if (c == 'f')
        sb.Append('\f');
      else if (c == 'n')
        sb.Append('\n');
      else if (c == 'r')
        sb.Append('\r');
      else if (c == 't')
        sb.Append('\t');
      else if (c == 'u')
        sb.Append((char) int.Parse(inputString.MoveNext(4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
      else
        throw new ArgumentException(inputString.GetDebugString("Unrecognized escape sequence."));
    }

    private JsonToken ParseValue()
    {
      var token = new JsonToken();
      char? c = inputString.GetNextNonEmptyChar();
      char? quoteChar = c;
      var sb = new StringBuilder();

      // Quoted text closes only on the quote that opened it, so 'a"b' keeps the double quote
      // inside the value.
      if (quoteChar == '"' || quoteChar == '\'') {
        c = inputString.MoveNext();
        while (c != quoteChar && c.HasValue) {
          // Handles runs of escapes such as \n\t before returning to plain characters.
          while (c == '\\') {
            c = inputString.MoveNext();
            if (c == '\\')
              sb.Append('\\');
            else
              AppendCharToBuilder(c, sb);
            c = inputString.MoveNext();
          }
          if (c != quoteChar && c.HasValue) {
            sb.Append(c.Value);
            c = inputString.MoveNext();
          }
        }
        // Reaching end of input before the matching quote ends here.
        if (!c.HasValue)
          throw new ArgumentException(inputString.GetDebugString("Unterminated string passed in."));
        token.Value = sb.ToString();
        // Only quoted values are marked String; bare values leave ValueType unset, so "1" and 1
        // can be told apart.
        token.ValueType = JsonTokenValueType.String;
        return token;
      }

      while (c == '\\') {
        c = inputString.MoveNext();
        if (c == '\\')
          sb.Append('\\');
        else {
          AppendCharToBuilder(c, sb);
          c = inputString.MoveNext();
        }
      }
      // A bare value is the run of letters, digits and . - _ +, so true, null and -1.5e+3 all come
      // back as raw text.
      while (c.HasValue && (char.IsLetterOrDigit(c.Value) || c == '.' || c == '-' || c == '_' || c == '+')) {
        sb.Append(c.Value);
        c = inputString.MoveNext();
      }
      // Steps back so the delimiter that ended the run, such as ',' or '}', is read again by the
      // caller.
      if (c.HasValue)
        inputString.MovePrev();
      if (string.IsNullOrEmpty(sb.ToString()))
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid JSON primitive: {0}.", c));
      token.Value = sb.ToString();
      return token;
    }

    private JsonToken ParseArray(int depth)
    {
      var token = new JsonToken();
      token.List = new List<JsonToken>();
      // "[]" yields an empty List; otherwise the peeked character is pushed back so Parse reads
      // the whole item.
      char? c = inputString.GetNextNonEmptyChar();
      while (c.HasValue && c != ']') {
        inputString.MovePrev();
        JsonToken item = Parse(depth);
        token.List.Add(item);
        c = inputString.GetNextNonEmptyChar();
        if (c.HasValue && c != ']') {
          if (c != ',')
            throw new ArgumentException(inputString.GetDebugString("Invalid array passed in, ',' expected."));
          c = inputString.GetNextNonEmptyChar();
          // A comma must be followed by another item: "[1,]" throws here, and "[1" falls through
          // to the check below.
          if (!c.HasValue || c == ']')
            throw new ArgumentException(inputString.GetDebugString("Invalid array passed in, extra trailing ','."));
        }
      }
      if (c != ']')
        throw new ArgumentException(inputString.GetDebugString("Invalid array passed in, ']' or ',' expected."));
      return token;
    }

    private JsonToken ParseTokenItems(int depth)
    {
      var token = new JsonToken();
      token.TokenItems = new List<TokenItem>();
      char? c = inputString.GetNextNonEmptyChar();
      // "{}" yields an empty TokenItems list.
      if (c == '}')
        return token;

      while (c.HasValue) {
        inputString.MovePrev();
        if (c == ':')
          throw new ArgumentException(inputString.GetDebugString("Invalid object passed in, member name expected."));
        // Member names go through ParseValue, so quoted and bare names are both accepted.
        string memberName = ParseValue().Value;
        if (string.IsNullOrEmpty(memberName))
          throw new ArgumentException(inputString.GetDebugString("Invalid object passed in, member name expected."));
        if (inputString.GetNextNonEmptyChar() != ':')
          throw new ArgumentException(inputString.GetDebugString("Invalid object passed in, ':' or '}' expected."));
        // __type sets Type instead of becoming an item and is read with ParseValue, so its value
        // must be a primitive and does not count toward depth.
        if (memberName == "__type")
          token.Type = ParseValue().Value;
        else {
          // Duplicate member names are all kept, in input order.
          var item = new TokenItem(memberName, Parse(depth));
          token.TokenItems.Add(item);
        }
        c = inputString.GetNextNonEmptyChar();
        if (c == '}')
          break;
        if (c != ',')
          throw new ArgumentException(inputString.GetDebugString("Invalid object passed in, ',' or '}' expected."));
        // In {"a":1,} the '}' read here goes back to ParseValue as a member name and fails there
        // as an empty primitive.
        c = inputString.GetNextNonEmptyChar();
      }
      if (c != '}')
        throw new ArgumentException(inputString.GetDebugString("Invalid object passed in, '}' expected."));
      return token;
    }

    private JsonParser(string inputString, int depthLimit)
    {
      this.inputString = new JavaScriptString(inputString);
      this.depthLimit = depthLimit;
    }
  }
}
