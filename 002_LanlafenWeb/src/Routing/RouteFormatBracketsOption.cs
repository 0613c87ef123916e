/*
 * Group repeat: no suffix means zero or one, '*' zero or more, '+' one or more.
 */
namespace Lanlafen.Web.Routing
{
  internal enum RouteFormatBracketsOption
  {
    ZeroOrOne,
    ZeroOrMore,
    OneOrMore
  }
}
