/*
 * Groups the delegates that create a route target from factory arguments and set its child and
 * parent targets.
 */
using System;
using Lanlafen.Web.Routing;

namespace Lanlafen.Web.Routing
{
  public class TargetFactoryConfiguration
  {
    public Func<RouteTargetFactoryArgs,object> CreateTarget { get; set; }

    public RouteTargetChildSetter SetChildTarget { get; set; }
    
    public RouteTargetParentSetter SetParentTarget { get; set; }
  }
}
