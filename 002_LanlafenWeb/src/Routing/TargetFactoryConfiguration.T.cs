/*
 * Bundles delegates for creating route targets of type T and setting their child and parent links.
 */
using System;

namespace Lanlafen.Web.Routing
{
  public class TargetFactoryConfiguration<T>
  {
    public Func<RouteTargetFactoryArgs, T> CreateTarget { get; set; }

    public RouteTargetChildSetter<T> SetChildTarget { get; set; }

    public RouteTargetParentSetter<T> SetParentTarget { get; set; }
  }
}
