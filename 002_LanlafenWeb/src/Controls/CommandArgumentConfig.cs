namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The config of a command argument.
  /// </summary>
  public class CommandArgumentConfig : Config
  {
  }
}
