/*
 * Registers the library's scripts and one image as web resources, and exposes each script as an
 * EmbeddedScriptReference whose dependencies are attached and locked once, when the class is
 * initialized.
 */
using System.Web.UI;

[assembly: WebResource("Lanlafen.Web.Resources.Images.Empty.gif", "image/gif")]
[assembly: WebResource("Lanlafen.Web.Resources.Scripts.Utils.js", "text/javascript")]
[assembly: WebResource("Lanlafen.Web.Resources.Scripts.StateManager.js", "text/javascript")]
[assembly: WebResource("Lanlafen.Web.Resources.Scripts.RequestManager.js", "text/javascript")]
[assembly: WebResource("Lanlafen.Web.Resources.Scripts.AjaxBugFixes.js", "text/javascript")]
[assembly: WebResource("Lanlafen.Web.Resources.Scripts.Command.js", "text/javascript")]
[assembly: WebResource("Lanlafen.Web.Resources.Scripts.ConstCommandArgument.js", "text/javascript")]

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The library's own client scripts, with their dependencies.
  /// </summary>
  internal static class JScriptReferences
  {
    /// <summary>
    /// Utils must stay first: static fields initialize in textual order, and the later fields pass
    /// Utils as a dependency, which would still be null if it came after them.
    /// </summary>
    public static readonly JScriptReference Utils = Create("Utils");
    public static readonly JScriptReference StateManager = Create("StateManager", Utils);
    public static readonly JScriptReference RequestManager = Create("RequestManager", Utils);
    public static readonly JScriptReference AjaxBugFixes = Create("AjaxBugFixes");
    public static readonly JScriptReference Command = Create("Command", Utils);
    public static readonly JScriptReference ConstCommandArgument = Create("ConstCommandArgument", Utils);

    private static JScriptReference Create(string name, params JScriptReference[] requiredScripts)
    {
      // The resource name must match one of the WebResource attributes above; for example "Utils"
      // becomes "Lanlafen.Web.Resources.Scripts.Utils.js".
      var result = new EmbeddedScriptReference("Lanlafen.Web.Resources.Scripts." + name + ".js");
      foreach (JScriptReference requiredScript in requiredScripts)
        result.DependsOf(requiredScript);
      result.Lock();
      return result;
    }
  }
}
