namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Provides <see cref="JsScope"/> for true and false blocks specified by <see cref="IfStatement"/>.
  /// </summary>
  public class IfBlockProvider
  {
    private readonly Js js;
    private readonly IfStatement ifStatement;

    /// <summary>
    /// Gets the <see cref="Js"/> instance.
    /// </summary>
    public Js Js {
      get { return js; }
    }

    /// <summary>
    /// Gets the if statement linked with this provider.
    /// </summary>
    /// <value>The if statement.</value>
    public IfStatement IfStatement {
      get { return ifStatement; }
    }

    /// <summary>
    /// Defines a true block.
    /// </summary>
    public JsScope TrueBlock()
    {
      // Both methods push a block of the linked IfStatement onto js and return the JsScope that
      // Js.Push gives back.
      return js.Push(ifStatement.TrueBlock);
    }

    /// <summary>
    /// Defines a false block.
    /// </summary>
    public JsScope FalseBlock()
    {
      return js.Push(ifStatement.FalseBlock);
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="IfBlockProvider"/> class.
    /// </summary>
    /// <param name="ifStatement">The if statement.</param>
    public IfBlockProvider(Js js, IfStatement ifStatement)
    {
      this.js = js;
      this.ifStatement = ifStatement;
    }
  }
}
