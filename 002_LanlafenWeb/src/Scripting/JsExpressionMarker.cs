/*
 * Flags for script expressions; ReferersExist includes Visited, and VariableDeclarationRequired
 * includes both.
 */
using System;

namespace Lanlafen.Web.Scripting
{
  [Flags]
  internal enum JsExpressionMarker
  {
    Default = 0,
    Visited = 1,

    ReferersExist = Visited | 2,
    VariableDeclarationRequired = ReferersExist | 4,

    IsStatement = 8,
    IsStatic = 16
  }
}
