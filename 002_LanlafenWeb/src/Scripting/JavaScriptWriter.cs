using System.Globalization;
using System.Text;
using System.Web;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Appends JavaScript text to a <see cref="StringBuilder"/>. With indentation on, NewLine starts a
  /// new line at the current indent; with it off, NewLine writes nothing.
  /// </summary>
  public class JavaScriptWriter
  {
    private readonly StringBuilder sb;
    private readonly bool ident;
    private int identLevel;

    internal int Length
    {
      get { return sb.Length; }
    }

    public void Write(string s)
    {
      sb.Append(s);
    }

    public void Write(char c)
    {
      sb.Append(c);
    }

    public void Write(int i)
    {
      sb.Append(i.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Writes a number literal, in invariant culture.
    /// </summary>
    public void Write(double d)
    {
      sb.Append(d.ToString("r", CultureInfo.InvariantCulture));
    }

    public void WriteEquals()
    {
      sb.Append('=');
    }

    public void WriteComma()
    {
      sb.Append(',');
    }

    /// <summary>
    /// Writes the string as a quoted and escaped JavaScript string literal.
    /// </summary>
    public void WriteEscapedString(string s)
    {
      sb.Append(HttpUtility.JavaScriptStringEncode(s, true));
    }

    public void WriteOpenFigureBracket()
    {
      sb.Append('{');
    }

    public void WriteCloseFigureBracket()
    {
      sb.Append('}');
    }

    public void NewLine()
    {
      if (ident)
        sb.Append('\n').Append(' ', identLevel * 2);
    }

    public void IncreaseIdent()
    {
      identLevel++;
    }

    public void DecreaseIdent()
    {
      identLevel--;
    }

    /// <summary>
    /// Ends the statement written since <paramref name="startLength"/> with ';', unless it wrote
    /// nothing or already ends with one.
    /// </summary>
    internal void EndStatement(int startLength)
    {
      if (sb.Length > startLength && sb[sb.Length - 1] != ';')
        sb.Append(';');
    }

    public JavaScriptWriter(StringBuilder sb, bool ident)
    {
      this.sb = sb;
      this.ident = ident;
    }

    public JavaScriptWriter(StringBuilder sb)
      : this(sb, false)
    {
    }
  }
}
