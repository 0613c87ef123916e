/*
 * Command argument control whose config holds a fixed value. Its client object is built by calling
 * the Lanlafen.ConstCommandArgument constructor with the config's script instance, and it
 * registers that script reference on top of the base ones.
 */
using System;
using System.Web.UI;
using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Forms.UI
{
  public class ConstCommandArgument : CommandArgument
  {
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public ConstCommandArgumentConfig ConstCommandArgumentConfig {
      get { return (ConstCommandArgumentConfig) ConfigBase; }
    }

    protected override Config CreateConfig()
    {
      return new ConstCommandArgumentConfig();
    }

    public new JsConstCommandArgument GetJsInstance()
    {
      return new JsConstCommandArgument(GetJsObjectBase());
    }

    protected override JsObject CreateJsObject()
    {
      return Js.New("Lanlafen.ConstCommandArgument", new JsObject[] {Config.CreateJsInstance()});
    }

    protected override void RegisterResourceReferences(EventArgs e)
    {
      base.RegisterResourceReferences(e);
      JsManager.RegisterScriptReference(JScriptReferences.ConstCommandArgument);
    }

    public ConstCommandArgument(object value)
    {
      // The value is not stored in the constructor; it is copied into the config when the
      // control's Init event fires.
      Init += (sender, e) => ConstCommandArgumentConfig.Value = value;
    }

    public ConstCommandArgument()
    {
    }
  }
}
