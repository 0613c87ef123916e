using System;
using System.Collections.Generic;
using Lanlafen.Core;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A script reference that should be dependent of other script references.
  /// </summary>
  public abstract class JScriptReference
  {
    private readonly List<JScriptReference> requiredScripts = new List<JScriptReference>();
    private bool locked;

    /// <summary>
    /// Gets a value that determines whether this script reference is locked and can't be modified.
    /// </summary>
    public bool Locked
    {
      get { return locked; }
    }

    /// <summary>
    /// Gets resource URL.
    /// </summary>
    /// <param name="jsManager">The <see cref="JsManager"/> class instance.</param>
    /// <returns>Resource URL.</returns>
    public abstract string GetUrl(JsManager jsManager);

    /// <summary>
    /// Locks this script reference and avoids changes.
    /// </summary>
    public void Lock()
    {
      // Locking is one-way and only blocks further DependsOf calls.
      locked = true;
    }

    /// <summary>
    /// Resolves dependency between scripts.
    /// </summary>
    /// <param name="jScriptReference">The reference to required script.</param>
    public void DependsOf(JScriptReference jScriptReference)
    {
      if (locked)
        throw new InvalidOperationException("Script reference is locked and can not be modified.");
      requiredScripts.Add(jScriptReference);
    }

    /// <summary>
    /// Registers this script dependencies in the given <see cref="ScriptDependencyTracker"/>.
    /// </summary>
    /// <param name="dependencyTracker">The <see cref="ScriptDependencyTracker"/> to register script dependencies in.</param>
    public virtual void RegisterDependencies(ScriptDependencyTracker dependencyTracker)
    {
      // Registers each direct edge, then recurses depth-first. The graph must be acyclic, since no
      // reference is marked as seen; a script reached by several paths is registered each time.
      for (int i = 0, l = requiredScripts.Count; i < l; i++) {
        JScriptReference requiredScript = requiredScripts[i];
        dependencyTracker.RegisterScriptDependency(this, requiredScript);
        requiredScript.RegisterDependencies(dependencyTracker);
      }
    }
  }
}
