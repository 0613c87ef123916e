/*
 * Marker attribute with no members, applicable only to methods.
 */
using System;

namespace Lanlafen.Web
{
  [AttributeUsage(AttributeTargets.Method)]
  public class ClientVisibleAttribute : Attribute
  {
  }
}
