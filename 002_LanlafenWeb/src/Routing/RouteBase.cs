/*
 * Abstract base for route definitions. It carries target type, format, name, direction and a
 * completeness flag, and owns a child route collection. RouteVisitor reaches concrete route types
 * through VisitBy.
 */
using System;
using Lanlafen.Utilities.Extensions;

namespace Lanlafen.Web.Routing
{
  public abstract class RouteBase
  {
    private ExtensionCollection extensions;
    private readonly RouteCollection childRoutes = new RouteCollection();
    /// <summary>
    /// Routes count as complete unless set otherwise.
    /// </summary>
    private bool complete = true;

    protected internal abstract void VisitBy(RouteVisitor visitor);

    public ExtensionCollection Extensions {
      // Created on first access, so routes never given extensions allocate none.
      get { return extensions ?? (extensions = new ExtensionCollection()); }
    }

    public bool Complete {
      get { return complete; }
      set { complete = value; }
    }

    public Type TargetType { get; set; }

    public string Format { get; set; }

    public string Name { get; set; }

    public RouteDirection Direction { get; set; }

    public RouteCollection ChildRoutes {
      get { return childRoutes; }
    }
  }
}
