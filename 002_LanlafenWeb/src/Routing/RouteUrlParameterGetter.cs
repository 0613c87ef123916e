/*
 * Names a route parameter and holds delegates that read its single string value or its string
 * values from an object.
 */
using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Routing
{
  public class RouteUrlParameterGetter
  {
    public string ParameterName { get; set; }

    public Func<object, string> GetValue { get; set; }

    public Func<object, IEnumerable<string>> GetValues { get; set; }
  }
}
