/*
 * Mutable state passed to URL segment renderers, which append their output to Writer.
 */
using System.Text;

namespace Lanlafen.Web.Routing
{
  internal class UrlRenderingContext
  {
    public object CurrentObject;
    public StringBuilder Writer;
    public string ArrayParameterValue;
    public bool QueryContainsParameters;
  }
}
