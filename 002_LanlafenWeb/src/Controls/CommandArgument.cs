using System.Web.UI;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Defines command argument interface.
  /// </summary>
  public abstract class CommandArgument : ConfigurableControl
  {
    /// <summary>
    /// Gets the command argument configuration.
    /// </summary>
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public CommandArgumentConfig CommandArgumentConfig
    {
      // The cast relies on CreateConfig returning a CommandArgumentConfig; an override returning
      // another type makes it throw.
      get { return (CommandArgumentConfig) ConfigBase; }
    }

    /// <inheritdoc/>
    protected override Config CreateConfig()
    {
      return new CommandArgumentConfig();
    }

    /// <summary>
    /// Gets the JS object that represents an instance of the client control.
    /// </summary>
    /// <returns>The JS command argument of the client control.</returns>
    public new JsCommandArgument GetJsInstance()
    {
      // Hides the base method: calls made through ConfigurableControl or IJsObjectAccessor get the
      // unwrapped object.
      return new JsCommandArgument(GetJsObjectBase());
    }
  }
}
