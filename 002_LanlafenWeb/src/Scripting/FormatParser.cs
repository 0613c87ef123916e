using System.Collections.Generic;
using System.Text;

namespace Lanlafen.Web.Scripting
{
  internal enum FormatExpressionFragmentType
  {
    Text,
    Argument
  }

  internal class FormatExpressionFragment
  {
    public FormatExpressionFragmentType Type;
    /// <summary>
    /// The argument index for an argument, the text itself for text.
    /// </summary>
    public string Token;
  }

  /// <summary>
  /// Splits a format such as <c>f({0},{1})</c> into text and <c>{n}</c> argument fragments, in
  /// order. Braces around anything but digits stay text.
  /// </summary>
  internal class FormatParser
  {
    public string ExpressionToParse;
    public readonly List<FormatExpressionFragment> Fragments = new List<FormatExpressionFragment>();

    public void Parse()
    {
      Fragments.Clear();
      var text = new StringBuilder();
      string s = ExpressionToParse;
      for (int i = 0; i < s.Length; i++) {
        int end = s[i] == '{' ? s.IndexOf('}', i + 1) : -1;
        if (end > i + 1 && IsDigits(s, i + 1, end)) {
          AddText(text);
          Fragments.Add(new FormatExpressionFragment {
            Type = FormatExpressionFragmentType.Argument,
            Token = s.Substring(i + 1, end - i - 1)
          });
          i = end;
        }
        else
          text.Append(s[i]);
      }
      AddText(text);
    }

    private void AddText(StringBuilder text)
    {
      if (text.Length == 0)
        return;
      Fragments.Add(new FormatExpressionFragment {Type = FormatExpressionFragmentType.Text, Token = text.ToString()});
      text.Length = 0;
    }

    private static bool IsDigits(string s, int start, int end)
    {
      for (int i = start; i < end; i++)
        if (!char.IsDigit(s[i]))
          return false;
      return true;
    }
  }
}
