using System.Collections.Generic;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Collects scripts and what they require, and orders their URLs so that each script comes
  /// after the scripts it depends on.
  /// </summary>
  public class ScriptDependencyTracker
  {
    private readonly JsManager jsManager;
    private readonly List<JScriptReference> scripts = new List<JScriptReference>();
    private readonly Dictionary<JScriptReference, List<JScriptReference>> requiredScripts =
      new Dictionary<JScriptReference, List<JScriptReference>>();

    public void RegisterScript(JScriptReference script)
    {
      if (!requiredScripts.ContainsKey(script)) {
        scripts.Add(script);
        requiredScripts.Add(script, new List<JScriptReference>());
      }
    }

    public void RegisterScriptDependency(JScriptReference script, JScriptReference requiredScript)
    {
      RegisterScript(script);
      RegisterScript(requiredScript);
      if (!requiredScripts[script].Contains(requiredScript))
        requiredScripts[script].Add(requiredScript);
    }

    /// <summary>
    /// Gets the URL groups in load order: a script stands one group after the last of the scripts
    /// it requires. Each URL is given once.
    /// </summary>
    public List<List<string>> ResolveDependencies()
    {
      var levels = new Dictionary<JScriptReference, int>();
      var result = new List<List<string>>();
      var urls = new HashSet<string>();
      for (int i = 0; i < scripts.Count; i++) {
        int level = GetLevel(scripts[i], levels);
        while (result.Count <= level)
          result.Add(new List<string>());
        string url = scripts[i].GetUrl(jsManager);
        if (urls.Add(url))
          result[level].Add(url);
      }
      return result;
    }

    private int GetLevel(JScriptReference script, Dictionary<JScriptReference, int> levels)
    {
      int level;
      if (levels.TryGetValue(script, out level))
        return level;
      level = 0;
      foreach (JScriptReference requiredScript in requiredScripts[script])
        level = System.Math.Max(level, GetLevel(requiredScript, levels) + 1);
      levels[script] = level;
      return level;
    }

    public ScriptDependencyTracker(JsManager jsManager)
    {
      this.jsManager = jsManager;
    }
  }
}
