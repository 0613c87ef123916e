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
      // The arguments are the config's own child controls, so that they take part in the page's
      // life cycle and render their client objects.
      var items = Controls;
      Set(argumentsProperty, items);
    }
  }
}
