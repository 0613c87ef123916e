using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// ExtJS config-object property.
  /// </summary>
  /// <typeparam name="TConfig">Config type.</typeparam>
  public class ConfigProperty<TConfig> : ControlPropertyBase<TConfig>
    where TConfig: Config
  {
    /// <summary>
    /// Gets or sets the name of the property.
    /// </summary>
    public string PropertyName { get; set; }

    // Overrides

    public override void Render(PropertyRenderArgs<TConfig> args)
    {
      // Each render creates a new JS instance of the config.
      args.TargetConfig.Add(PropertyName, args.Value.CreateJsInstance());
    }
  }
}
