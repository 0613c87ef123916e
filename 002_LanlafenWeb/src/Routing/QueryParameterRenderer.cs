/*
 * Appends one name=value query parameter for the current object to the URL being written, using
 * the context's shared flag to choose ? or &.
 */
using System;
using System.Web;

namespace Lanlafen.Web.Routing
{
  internal class QueryParameterRenderer
  {
    public string QueryParameterName;
    public Func<object, string> GetValue;

    public void Render(UrlRenderingContext context)
    {
      var value = GetValue(context.CurrentObject);
      // A null or empty value writes nothing and leaves the flag unchanged.
      if (string.IsNullOrEmpty(value))
        return;
      if (context.QueryContainsParameters)
        context.Writer.Append('&');
      else {
        context.Writer.Append('?');
        context.QueryContainsParameters = true;
      }
      context.Writer.Append(QueryParameterName);
      context.Writer.Append('=');
      // Only the value is URL-encoded; the name is written as is.
      context.Writer.Append(HttpUtility.UrlEncode(value));
    }
  }
}
