/*
 * How a client request is sent: ajax postback, full postback, or background.
 */
using System.Web;

namespace Lanlafen.Web.Controls
{
  public enum JsRequestSendMode
  {
    AjaxPostback,
    Postback,
    Background
  }
}
