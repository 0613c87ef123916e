using System;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Scope that ends when disposed is used to render javascript block statements.
  /// </summary>
  public class JsScope : IDisposable
  {
    private readonly Block block;
    private readonly Js js;

    /// <summary>
    /// Gets the corresponding script block for the scope.
    /// </summary>
    public Block Block
    {
      get { return block; }
    }

    /// <summary>
    /// Gets the js interface.
    /// </summary>
    public Js Js
    {
      get { return js; }
    }

    /// <inheritdoc/>
    public void Dispose()
    {
      // Lets the owning Js close this scope, so wrapping the scope in a using statement ends its
      // block at the closing brace.
      js.OnScopeDisposed(this);
    }

    /// <inheritdoc/>
    internal JsScope(Js js, Block block)
    {
      this.block = block;
      this.js = js;
    }
  }
}
