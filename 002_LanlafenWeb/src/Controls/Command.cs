using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Base class for commands.
  /// </summary>
  public abstract class Command : ConfigurableControl
  {
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public new CommandConfig CommandConfig {
      get { return (CommandConfig) ConfigBase; }
    }

    protected override Config CreateConfig()
    {
      return new CommandConfig();
    }

    public JsCommand GetJsInstance()
    {
      return new JsCommand(GetJsObjectBase());
    }

    protected override void RegisterResourceReferences(EventArgs e)
    {
      // The base references are registered first, then the Command script.
      base.RegisterResourceReferences(e);
      JsManager.RegisterScriptReference(JScriptReferences.Command);
    }
  }
}
