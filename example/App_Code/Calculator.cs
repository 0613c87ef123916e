using System.Web.UI;
using Lanlafen.Web;

namespace Example
{
  /// <summary>
  /// A control whose method the page's Proxy exposes to the client.
  /// </summary>
  public class Calculator : Control
  {
    [ClientVisible]
    public int Add(int a, int b)
    {
      return a + b;
    }
  }
}
