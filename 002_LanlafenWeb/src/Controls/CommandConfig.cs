using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  ///<summary>
  /// Configuration for a command.
  ///</summary>
  public class CommandConfig: Config
  {
    private static readonly ControlCollectionProperty argumentsProperty = new ControlCollectionProperty{PropertyName = "arguments"};

    /// <summary>
    /// Gets the collection of arguments, which will be supplied to a command handler.
    /// </summary>
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public ControlCollection Arguments
    {
      get { return Get(argumentsProperty); }
    }

    public CommandConfig()
      : base()
    {
      // Stored at construction, while no parent is set, so the collection lands in this config's
      // own values and later moves up with ParentConfig.
      var items = new ControlCollection(this);
      Set(argumentsProperty, items);
    }
  }
}
