/*
 * A property whose value is another configurable control; Render writes that control's JS instance
 * under PropertyName. The value for each Config is a ControlPropertyValue stored there with this
 * property as key. SetControlIDValue and GetControlValue create it on first use, while
 * GetControlIDValue returns null when none exists yet.
 */
using System.Web.UI;

namespace Lanlafen.Web.Controls
{
  public class ControlProperty<TControl> : ControlPropertyBase<TControl>
    where TControl : ConfigurableControl
  {
    private string propertyName;

    public string PropertyName
    {
      get { return propertyName; }
      set { propertyName = value; }
    }

    public override void Render(PropertyRenderArgs<TControl> args)
    {
      args.TargetConfig.Add(PropertyName, args.Value.GetJsInstance());
    }

    public string GetControlIDValue(Config config)
    {
      var value = config.Get<ControlPropertyValue<TControl>>(this);
      return value != null ? value.ControlID : null;
    }

    public void SetControlIDValue(Config config, string controlID)
    {
      var value = config.Get<ControlPropertyValue<TControl>>(this);
      if (value == null)
        config.Set(this, value = new ControlPropertyValue<TControl>(config));
      value.ControlID = controlID;
    }

    public SingleControlCollection<TControl> GetControlValue(Config config)
    {
      var value = config.Get<ControlPropertyValue<TControl>>(this);
      if (value == null)
        config.Set(this, value = new ControlPropertyValue<TControl>(config));
      return value.ControlContainer;
    }
  }
}
