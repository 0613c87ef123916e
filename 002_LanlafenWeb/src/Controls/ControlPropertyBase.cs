using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A property whose value is a control, given directly or by its ID.
  /// </summary>
  public abstract class ControlPropertyBase<T> : Property<ControlPropertyValue<T>>
    where T : Control
  {
    public abstract void Render(PropertyRenderArgs<T> args);

    /// <summary>
    /// Renders the control of the value; one given by ID is looked up in the config's naming
    /// container.
    /// </summary>
    public override void Render(PropertyRenderArgs<ControlPropertyValue<T>> args)
    {
      T control = args.Value.Control;
      if (control == null && args.Value.ControlID != null)
        control = new ControlReference<T>(args.Value.Config) {ControlID = args.Value.ControlID}.Control;
      if (control == null)
        return;
      Render(new PropertyRenderArgs<T> {Js = args.Js, TargetConfig = args.TargetConfig, Value = control});
    }

    public override ControlPropertyValue<T> Merge(ControlPropertyValue<T> ownValue, ControlPropertyValue<T> containerValue)
    {
      return ownValue;
    }
  }
}
