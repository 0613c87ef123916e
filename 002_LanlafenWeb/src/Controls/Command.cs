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
    public CommandConfig CommandConfig {
      get { return (CommandConfig) ConfigBase; }
    }

    protected override Config CreateConfig()
    {
      return new CommandConfig();
    }

    public new JsCommand GetJsInstance()
    {
      return new JsCommand(GetJsObjectBase());
    }

    protected override void OnPreRender(EventArgs e)
    {
      // The arguments join the page's control tree under the command, so that they render their client objects.
      var arguments = CommandConfig.Arguments;
      for (int i = 0, l = arguments.Count; i < l; i++)
        Controls.Add(arguments[i]);
      base.OnPreRender(e);
    }

    protected override void RegisterResourceReferences(EventArgs e)
    {
      // The base references are registered first, then the Command script.
      base.RegisterResourceReferences(e);
      JsManager.RegisterScriptReference(JScriptReferences.Command);
    }
  }
}
